using System;
using System.Windows;

namespace Common.Map
{
    public class BoundingBox
    {
        public string Projection { get; set; }
        public string MinX { get; set; }
        public string MinY { get; set; }
        public string MaxX { get; set; }
        public string MaxY { get; set; }

        /// <summary>
        /// Edges count as inside. Bounds are parsed on every call, and a null or non-numeric bound
        /// throws.
        /// </summary>
        public bool Contain(Point point)
        {
            return Double.Parse(MinX) <= point.X &&
                   Double.Parse(MaxX) >= point.X &&
                   Double.Parse(MinY) <= point.Y &&
                   Double.Parse(MaxY) >= point.Y;
        }
    }
}

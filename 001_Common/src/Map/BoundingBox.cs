/*
 * Tests whether a point lies inside an axis-aligned box whose edges are kept as strings and parsed
 * with the invariant culture on every call.
 */
using System;
using System.Globalization;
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

        public bool Contain(Point point)
        {
            // Edges are inclusive; a null or non-numeric bound throws, and Projection is not
            // consulted.
            return Double.Parse(MinX, CultureInfo.InvariantCulture) <= point.X &&
                   Double.Parse(MaxX, CultureInfo.InvariantCulture) >= point.X &&
                   Double.Parse(MinY, CultureInfo.InvariantCulture) <= point.Y &&
                   Double.Parse(MaxY, CultureInfo.InvariantCulture) >= point.Y;
        }
    }
}

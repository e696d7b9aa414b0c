/*
 * Holds a line through two points and offers static helpers that find points along a line, across
 * it and between given WPF Points.
 */
using System;
using System.Windows;
using System.Numerics;

namespace IntersectionEditor.Utilities
{
    public class LineFunction
    {
        public Point Point1 { get; set; }
        public Point Point2 { get; set; }

        public LineFunction(Point x1, Point x2)
        {
            Point1 = x1;
            Point2 = x2;
        }

        /// <summary>
        /// Projects m onto the infinite line through Point1 and Point2 using floats. The ratio is
        /// the dot product over the squared length of the line direction and may fall outside 0..1.
        /// With Point1 (0,0), Point2 (4,0) and m (2,3), the ratio is 8/16 = 0.5 and the result is
        /// (2,0).
        /// </summary>
        public Point FindProjectionOfAPoint(Point m)
        {
            Vector2 a = new Vector2((float)Point1.X, (float)Point1.Y);
            Vector2 b = new Vector2((float)Point2.X, (float)Point2.Y);
            Vector2 c = new Vector2((float)m.X, (float)m.Y);
            var ab = b - a;
            var am = c - a;
            float ratio = Vector2.Dot(am, ab) / Vector2.Dot(ab, ab);
            Vector2 hop = ratio * ab;
            return this.Point1 + (System.Windows.Vector) new Point(hop.X, hop.Y);
        }

        /// <summary>
        /// Moves the given distance from a toward b along their unit direction; a(0,0), b(3,4) and
        /// distance 10 give (6,8). The (10,10) start value is always overwritten.
        /// </summary>
        public static Point CalculatePoint(Point a, Point b, double distance)
        {
            Point c = new Point(10, 10); //The point we want to find
            double dis = (Math.Sqrt(Math.Pow(b.Y - a.Y, 2) + Math.Pow(b.X - a.X, 2)));
            c.X = a.X + distance * ((b.X - a.X) / dis);
            c.Y = a.Y + distance * ((b.Y - a.Y) / dis);
            return c;
        }

        /// <summary>
        /// Returns the two points at the given distance from b on either side of line ab, using
        /// opposite direction vectors. With a(0,0), b(4,0) and distance 2 the result is (4,2) and
        /// then (4,-2).
        /// </summary>
        public static Point[] CalculatePerpendicularPoint(Point a, Point b, double distance)
        {
            var vectorYAxis = b.Y - a.Y;
            var vectorXAxis = b.X - a.X;
            var vectorYAxis1 = a.Y - b.Y;
            var vectorXAxis1 = a.X - b.X;

            var p1Line = Math.Sqrt((vectorYAxis * vectorYAxis) + (vectorXAxis * vectorXAxis));
            var p2Line = Math.Sqrt((vectorYAxis1 * vectorYAxis1) + (vectorXAxis1 * vectorXAxis1));

            Point p1 = new Point(b.X - distance*vectorYAxis/p1Line, b.Y + distance*vectorXAxis/p1Line);
            Point p2 = new Point(b.X - distance*vectorYAxis1/p2Line, b.Y + distance*vectorXAxis1/p2Line);
            return new[] {p1, p2};
        }

        public static Point CalculateCentroidTriangle(Point a, Point b, Point c)
        {
            return new Point((a.X + b.X + c.X)/3, (a.Y + b.Y + c.Y)/3);
        }
    }
}

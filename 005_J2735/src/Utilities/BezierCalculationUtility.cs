using System.Windows;

namespace J2735.Utilities
{
    /// <summary>
    /// The editor draws a connection as a cubic Bezier curve from the first to the last trajectory
    /// node whose two inner control points both lie on the connection's control point C, and it
    /// stores the curve as 10 nodes at t = 0, 1/9, ..., 1:
    /// B(t) = (1-t)^3 P0 + 3t(1-t) C + t^3 P9.
    /// Its tangents at both ends run through C, so C is the intersection of the end tangents.
    /// </summary>
    public static class BezierCalculationUtility
    {
        /// <summary>
        /// Recovers the control point C of a connection trajectory from its nodes 0, 3, 6 and the
        /// last one (t = 0, 1/3, 2/3, 1). From B(1/3) = 8/27 P0 + 2/3 C + 1/27 P9 and
        /// B(2/3) = 1/27 P0 + 2/3 C + 8/27 P9 follows C = (3 (p3 + p6) - p0 - pLast) / 4; for nodes
        /// that do not lie on such a curve this is the best fit through the two middle nodes.
        /// A straight trajectory gives the midpoint of p0 and pLast.
        /// </summary>
        public static Point PointFromIntersection(Point p0, Point p3, Point p6, Point pLast)
        {
            return new Point(
                (3 * (p3.X + p6.X) - p0.X - pLast.X) / 4,
                (3 * (p3.Y + p6.Y) - p0.Y - pLast.Y) / 4);
        }
    }
}

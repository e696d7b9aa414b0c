/*
 * Plane geometry helpers that place points in rotated rectangles, measure distances and angles,
 * and turn latitude and longitude into metre offsets from a topology's reference point.
 * ConvertToRectangleCoordinate expresses a point in normalized rectangle coordinates, and
 * RecalculateRelativePoint maps such coordinates back to a position from size, rotation and
 * centre.
 */
using System.Windows;
using IntersectionEditor.Graphic.Figures;
using System;
using System.Globalization;

namespace IntersectionEditor.Utilities
{
    public class Spatial2dFunction
    {
        /// <summary>
        /// Scales G so that half the height and half the width count as 1 from centre O. The corner
        /// nearest G sets the signs, with ties going to the earlier of A, B, C, D: A gives (+,+), B
        /// (-,+), C (-,-) and D (+,-). The distances from O to G's projections onto the lines from
        /// O to two side midpoints at that corner give Y and X.
        /// </summary>
        public static double[] ConvertToRectangleCoordinate(Point A,
            Point B,
            Point C,
            Point D,
            Point O,
            Point G,
            double height,
            double width)
        {
            var ag = CalculateSegmentLength(A, G);
            var bg = CalculateSegmentLength(B, G);
            var cg = CalculateSegmentLength(C, G);
            var dg = CalculateSegmentLength(D, G);

            var min = ag;
            Point minLinePoint = A, maxLinePoint = B;
            var curPoint = D;
            var curGPoint = new[] { 1.0, 1.0 };

            var p = new[] { 1.0, 1.0 };
            if (bg < min)
            {
                min = bg;
                minLinePoint = B;
                maxLinePoint = A;
                curPoint = C;
                p = new[] { (-1) * curGPoint[0], 1 * curGPoint[1] };
            }
            if (cg < min)
            {
                min = cg;
                minLinePoint = C;
                maxLinePoint = D;
                curPoint = B;
                p = new[] { (-1) * curGPoint[0], (-1) * curGPoint[1] };
            }
            if (dg < min)
            {
                minLinePoint = D;
                maxLinePoint = C;
                curPoint = A;
                p = new[] { 1 * curGPoint[0], (-1) * curGPoint[1] };
            }

            var mid1 = new Point((minLinePoint.X + maxLinePoint.X) / 2, (minLinePoint.Y + maxLinePoint.Y) / 2);
            var mid2 = new Point((minLinePoint.X + curPoint.X) / 2, (minLinePoint.Y + curPoint.Y) / 2);

            var func1 = new LineFunction(mid1, O);
            var func2 = new LineFunction(mid2, O);

            var aO = CalculateSegmentLength(func1.FindProjectionOfAPoint(G), O);
            var fO = CalculateSegmentLength(func2.FindProjectionOfAPoint(G), O);

            // Example: with height 2 and width 4, nearest corner B and projections 0.5 and 1 from
            // O give Y = 0.5 and X = -0.5.
            var Y = p[1] * (aO / (height / 2));
            var X = p[0] * (fO / (width / 2));
            return new double[] { X, Y };
        }

        /// <summary>
        /// The angle atan(x / y) splits OA into a sine leg and a cosine leg, and each leg doubled
        /// over the matching coordinate gives a full side. The returned Point has the cosine-based
        /// side as X and the sine-based side as Y.
        /// </summary>
        public static Point GetWidthHeightOfRectWhenHaveAPoint(Point A, double[] aCoordinate, Point O)
        {
            var angle = Math.Abs(Math.Atan(aCoordinate[0] / aCoordinate[1]));
            var OA = CalculateSegmentLength(O, A);
            var h = Math.Abs(OA * Math.Sin(angle));
            var w1 = 2 * h / Math.Abs(aCoordinate[0]);

            var adjacentLeg = OA * Math.Cos(angle);
            var w2 = 2 * adjacentLeg / Math.Abs(aCoordinate[1]);

            return new Point(w2, w1);
        }

        public static double[] CalculateScaleOfARectToFitContent(double[] aCoordinate,
            double[] bCoordinate,
            double[] cCoordinate,
            Point a1,
            Point b1,
            Point c1)
        {
            double ab = (Math.Pow(bCoordinate[0] - aCoordinate[0], 2) + Math.Pow(bCoordinate[1] - aCoordinate[1], 2));
            double ac = (Math.Pow(cCoordinate[0] - aCoordinate[0], 2) + Math.Pow(cCoordinate[1] - aCoordinate[1], 2));
            double bc = (Math.Pow(cCoordinate[0] - bCoordinate[0], 2) + Math.Pow(cCoordinate[1] - bCoordinate[1], 2));

            double ab1 = Math.Pow(CalculateSegmentLength(a1, b1), 2);
            double ac1 = Math.Pow(CalculateSegmentLength(a1, c1), 2);
            double bc1 = Math.Pow(CalculateSegmentLength(c1, b1), 2);

            return new[] { 0.0, 0.0 };
        }

        /// <summary>
        /// Plain Euclidean distance; the order of the two points does not matter.
        /// </summary>
        public static double CalculateSegmentLength(Point firstPoint, Point lastPoint)
        {
            var deltaX = lastPoint.X - firstPoint.X;
            var deltaY = lastPoint.Y - firstPoint.Y;
            return Math.Sqrt(deltaX * deltaX + deltaY * deltaY);
        }

        /// <summary>
        /// WPF's Vector.AngleBetween returns a signed angle in degrees from a to b.
        /// </summary>
        public static double GetAngleOfTwoVector(Vector a, Vector b)
        {
            return Vector.AngleBetween(a, b);
        }

        /// <summary>
        /// The x difference is taken start minus end while y is end minus start, so both directions
        /// are measured in a mirrored frame.
        /// </summary>
        public static double AngleBetween2Line(Point A1, Point A2, Point B1, Point B2)
        {
            float angle1 = (float)Math.Atan2(A2.Y - A1.Y, A1.X - A2.X);
            float angle2 = (float)Math.Atan2(B2.Y - B1.Y, B1.X - B2.X);
            //Calculate angle and convert it to degrees
            float calculatedAngle = (float)DynamicGeometry.Math.ToDegrees(angle1 - angle2);

            //Just to display clear angle from 0 to 360 deg.
            if (calculatedAngle < 0)
                calculatedAngle = calculatedAngle + 360f;
            return calculatedAngle; //Return angle
        }

        /// <summary>
        /// Reads location.X as latitude and location.Y as longitude, and returns metres east as X
        /// and north as Y from the reference point of the figure's topology. Latitude is checked
        /// first and longitude only if it passes; if either check fails, InvalidOperationException
        /// is thrown.
        /// </summary>
        public static Point ConvertLatLongToRefPointCoordinate(LocationPlanFigure figure, Point location)
        {
            ViewModels.Data.Position3DViewModel refpoint = ((Graphic.TopologyGraphic)figure.TopoGraphic.Parent).RefPointGraphic.DataContext as ViewModels.Data.Position3DViewModel;
            double refpointLat = refpoint.Latitude;
            double refpointLong = refpoint.Longitude;

            //Ta có
            //1 độ kinh tuyến (Oy) = 111.320 Km trên mặt đất
            //1 độ vĩ tuyến (Ox) = 111.320 * cos(angle) Km trên mặt đất
            var degrees2Radian = refpointLat * (Math.PI / 180);
            // Metres per degree of longitude at the reference latitude; at 60 degrees this is half
            // the latitude figure.
            var delX_RefpointAngle = Math.Cos(degrees2Radian) * Common.GeoConstants.LENGTH_OF_1_DECIMAL_DEGREE_LAT_IN_METER;

            // convert point Latitude to Cartesian Coordinate axis
            CultureInfo inv = new CultureInfo("en-US", false);
            double Y = 0, X = 0;
            bool valid = false;
            Y = Convert.ToDouble(location.X, inv.NumberFormat);
            valid = refpoint.LatitudeIsValid(Y);
            double deltaLatitude = Y - refpointLat;
            Y = deltaLatitude * Common.GeoConstants.LENGTH_OF_1_DECIMAL_DEGREE_LAT_IN_METER; //delta with ref Point
            if (valid)
            {
                X = Convert.ToDouble(location.Y, inv.NumberFormat);
                valid = refpoint.LongitudeIsValid(X);

                double deltaLongitude = X - refpointLong;
                X = deltaLongitude * delX_RefpointAngle; //delta with ref Point
            }

            if (valid)
            {
                return new Point(X, Y);
            }
            throw new InvalidOperationException();
        }

        /// <summary>
        /// Perpendicular distance from c to the infinite line through a and b, not to the segment.
        /// </summary>
        public static double DistanceOfAPointToLine(Point a, Point b, Point c)
        {
            LineFunction function = new LineFunction(a, b);
            return CalculateSegmentLength(function.FindProjectionOfAPoint(c), c);
        }

        /// <summary>
        /// Scales normalized coordinates by half the width and height, rotates them by -rotation
        /// degrees and adds the centre. With {1, 0}, width 4 and rotation 90, the offset (2, 0)
        /// becomes (0, -2).
        /// </summary>
        public static Point RecalculateRelativePoint(double[] rectCoordinate, double width, double height, double rotation, Point coordinates)
        {
            double x = (rectCoordinate[0] * width / 2);
            double y = (rectCoordinate[1] * height / 2);
            double angle = -(((Math.PI / 180) * (rotation)));
            double coordinateX = x * Math.Cos(angle) - y * Math.Sin(angle);
            double coordinateY = x * Math.Sin(angle) + y * Math.Cos(angle);
            return new Point(coordinates.X + coordinateX, coordinates.Y + coordinateY);
        }

        /// <summary>
        /// Applies the same rotation to offsets that are already in plane units.
        /// </summary>
        public static Point RecalculateRelativePoint(double relativeX, double relativeY, double rotation, Point coordinates)
        {
            double angle = -(((Math.PI / 180) * (rotation)));
            double coordinateX = relativeX * Math.Cos(angle) - relativeY * Math.Sin(angle);
            double coordinateY = relativeX * Math.Sin(angle) + relativeY * Math.Cos(angle);
            return new Point(coordinates.X + coordinateX, coordinates.Y + coordinateY);
        }
    }
}

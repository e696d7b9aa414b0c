// Stand-in for the XAML map control library (MapControl): ellipsoidal World Mercator (EPSG:3395), written from this repository's callers.
namespace MapControl.Projection
{
    using System;
    using System.Windows;

    /// <summary>
    /// Mercator on the WGS84 ellipsoid (EPSG:3395).
    /// </summary>
    public class WorldMercatorProjection : MapProjection
    {
        private const double Flattening = 1d / 298.257223563;
        private static readonly double Eccentricity = Math.Sqrt(Flattening * (2d - Flattening));

        public override Point LocationToPoint(Location location)
        {
            var latitude = location.Latitude * Math.PI / 180d;
            var eSinLat = Eccentricity * Math.Sin(latitude);
            var y = Wgs84EquatorialRadius * Math.Log(
                Math.Tan(Math.PI / 4d + latitude / 2d) * Math.Pow((1d - eSinLat) / (1d + eSinLat), Eccentricity / 2d));
            return new Point(Wgs84EquatorialRadius * location.Longitude * Math.PI / 180d, y);
        }

        public override Location PointToLocation(Point point)
        {
            // The latitude has no closed form; the fixed-point iteration converges in a few steps.
            var t = Math.Exp(-point.Y / Wgs84EquatorialRadius);
            var latitude = Math.PI / 2d - 2d * Math.Atan(t);
            for (var i = 0; i < 20; i++)
            {
                var eSinLat = Eccentricity * Math.Sin(latitude);
                var next = Math.PI / 2d - 2d * Math.Atan(t * Math.Pow((1d - eSinLat) / (1d + eSinLat), Eccentricity / 2d));
                var done = Math.Abs(next - latitude) < 1e-12;
                latitude = next;
                if (done)
                {
                    break;
                }
            }
            return new Location(latitude * 180d / Math.PI, point.X / Wgs84EquatorialRadius * 180d / Math.PI);
        }

        /// <summary>
        /// The ellipsoidal Mercator scale: sqrt(1 - e² sin²(latitude)) / cos(latitude).
        /// </summary>
        public override double GetScaleFactor(double latitude)
        {
            var lat = latitude * Math.PI / 180d;
            var eSinLat = Eccentricity * Math.Sin(lat);
            return Math.Sqrt(1d - eSinLat * eSinLat) / Math.Cos(lat);
        }
    }
}

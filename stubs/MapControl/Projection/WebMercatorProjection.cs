// Stand-in for the XAML map control library (MapControl): spherical Web Mercator (EPSG:3857), written from this repository's callers.
namespace MapControl.Projection
{
    using System;
    using System.Windows;

    /// <summary>
    /// Web Mercator on the WGS84 equatorial radius, as the tile maps (OpenStreetMap, Google,
    /// WMTS) use it.
    /// </summary>
    public class WebMercatorProjection : MapProjection
    {
        public override Point LocationToPoint(Location location)
        {
            var latitude = location.Latitude * Math.PI / 180d;
            return new Point(
                Wgs84EquatorialRadius * location.Longitude * Math.PI / 180d,
                Wgs84EquatorialRadius * Math.Log(Math.Tan(Math.PI / 4d + latitude / 2d)));
        }

        public override Location PointToLocation(Point point)
        {
            var latitude = Math.PI / 2d - 2d * Math.Atan(Math.Exp(-point.Y / Wgs84EquatorialRadius));
            return new Location(latitude * 180d / Math.PI, point.X / Wgs84EquatorialRadius * 180d / Math.PI);
        }

        /// <summary>
        /// Mercator stretches lengths by 1 / cos(latitude).
        /// </summary>
        public override double GetScaleFactor(double latitude)
        {
            return 1d / Math.Cos(latitude * Math.PI / 180d);
        }
    }
}

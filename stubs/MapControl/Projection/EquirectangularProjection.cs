// Stand-in for the XAML map control library (MapControl): the equirectangular projection, written from this repository's callers.
namespace MapControl.Projection
{
    using System;
    using System.Windows;

    /// <summary>
    /// Latitude and longitude taken as plain lengths along the equator radius.
    /// </summary>
    public class EquirectangularProjection : MapProjection
    {
        public override Point LocationToPoint(Location location)
        {
            return new Point(
                Wgs84EquatorialRadius * location.Longitude * Math.PI / 180d,
                Wgs84EquatorialRadius * location.Latitude * Math.PI / 180d);
        }

        public override Location PointToLocation(Point point)
        {
            return new Location(
                point.Y / Wgs84EquatorialRadius * 180d / Math.PI,
                point.X / Wgs84EquatorialRadius * 180d / Math.PI);
        }
    }
}

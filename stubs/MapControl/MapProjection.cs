// Stand-in for the XAML map control library (MapControl): the projection base with the viewport transform, written from this repository's callers.
namespace MapControl
{
    using System;
    using System.Windows;

    /// <summary>
    /// Converts between locations and projected map coordinates in meters, and, through the view
    /// that the map sets, between locations and viewport pixels. At zoom level z the whole
    /// equator (2 * PI * 6378137 m of map units) is 256 * 2^z pixels wide, as with 256-pixel
    /// tiles.
    /// </summary>
    public abstract class MapProjection
    {
        /// <summary>
        /// WGS84 equatorial radius in meters.
        /// </summary>
        public const double Wgs84EquatorialRadius = 6378137d;

        /// <summary>
        /// Map units across the world at zoom level 0, which is 256 pixels wide.
        /// </summary>
        public const double WorldSize = 2d * Math.PI * Wgs84EquatorialRadius;

        private Location center = new Location(0d, 0d);
        private Point viewportCenter;
        private double viewportScale = 256d / WorldSize;
        private double heading;

        /// <summary>
        /// Projected map coordinates (meters) of a location.
        /// </summary>
        public abstract Point LocationToPoint(Location location);

        /// <summary>
        /// The location of projected map coordinates (meters).
        /// </summary>
        public abstract Location PointToLocation(Point point);

        /// <summary>
        /// Map units per meter on the ground at a latitude: 1 where the projection keeps lengths.
        /// </summary>
        public virtual double GetScaleFactor(double latitude)
        {
            return 1d;
        }

        /// <summary>
        /// The location under a viewport pixel, for the view last set by the map.
        /// </summary>
        public Location ViewportPointToLocation(Point point)
        {
            var angle = heading * Math.PI / 180d;
            var vx = point.X - viewportCenter.X;
            var vy = point.Y - viewportCenter.Y;
            var dx = vx * Math.Cos(angle) - vy * Math.Sin(angle);
            var dy = vx * Math.Sin(angle) + vy * Math.Cos(angle);
            var c = LocationToPoint(center);

            // Viewport y grows downwards, map y grows northwards.
            return PointToLocation(new Point(c.X + dx / viewportScale, c.Y - dy / viewportScale));
        }

        /// <summary>
        /// The viewport pixel of a location, for the view last set by the map.
        /// </summary>
        public Point LocationToViewportPoint(Location location)
        {
            var angle = -heading * Math.PI / 180d;
            var p = LocationToPoint(location);
            var c = LocationToPoint(center);
            var dx = (p.X - c.X) * viewportScale;
            var dy = (c.Y - p.Y) * viewportScale;

            // The map is turned against its heading, so the heading direction points up.
            return new Point(
                viewportCenter.X + dx * Math.Cos(angle) - dy * Math.Sin(angle),
                viewportCenter.Y + dx * Math.Sin(angle) + dy * Math.Cos(angle));
        }

        /// <summary>
        /// Sets the view: the location shown at the viewport center, the zoom level and the heading
        /// in degrees.
        /// </summary>
        public virtual void SetViewportTransform(Location center, Point viewportCenter, double zoomLevel, double heading)
        {
            this.center = center;
            this.viewportCenter = viewportCenter;
            this.viewportScale = 256d * Math.Pow(2d, zoomLevel) / WorldSize;
            this.heading = heading;
        }
    }
}

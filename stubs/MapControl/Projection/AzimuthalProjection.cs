// Stand-in for the XAML map control library (MapControl): the spherical azimuthal projections, written from this repository's callers.
namespace MapControl.Projection
{
    using System;
    using System.Windows;

    /// <summary>
    /// A spherical azimuthal projection about the location that the map showed at its center when
    /// it first used the projection, so projected coordinates do not change with later pans.
    /// Subclasses give the radial scale for an angular distance and its inverse.
    /// </summary>
    public abstract class AzimuthalProjection : MapProjection
    {
        private Location projectionCenter;

        /// <summary>
        /// Scale along the sphere for the cosine of the angular distance from the center.
        /// </summary>
        protected abstract double RadialScale(double cosDistance);

        /// <summary>
        /// Angular distance in radians for a projected distance from the center, in radii.
        /// </summary>
        protected abstract double AngularDistance(double rho);

        public override Point LocationToPoint(Location location)
        {
            var center = projectionCenter ?? new Location(0d, 0d);
            var lat0 = center.Latitude * Math.PI / 180d;
            var lat = location.Latitude * Math.PI / 180d;
            var dLon = (location.Longitude - center.Longitude) * Math.PI / 180d;
            var cosDistance = Math.Sin(lat0) * Math.Sin(lat) + Math.Cos(lat0) * Math.Cos(lat) * Math.Cos(dLon);
            var k = Wgs84EquatorialRadius * RadialScale(cosDistance);
            return new Point(
                k * Math.Cos(lat) * Math.Sin(dLon),
                k * (Math.Cos(lat0) * Math.Sin(lat) - Math.Sin(lat0) * Math.Cos(lat) * Math.Cos(dLon)));
        }

        public override Location PointToLocation(Point point)
        {
            var center = projectionCenter ?? new Location(0d, 0d);
            var rho = Math.Sqrt(point.X * point.X + point.Y * point.Y);
            if (rho == 0d)
            {
                return new Location(center.Latitude, center.Longitude);
            }
            var lat0 = center.Latitude * Math.PI / 180d;
            var c = AngularDistance(rho / Wgs84EquatorialRadius);
            var lat = Math.Asin(Math.Cos(c) * Math.Sin(lat0) + point.Y * Math.Sin(c) * Math.Cos(lat0) / rho);
            var dLon = Math.Atan2(point.X * Math.Sin(c), rho * Math.Cos(lat0) * Math.Cos(c) - point.Y * Math.Sin(lat0) * Math.Sin(c));
            return new Location(lat * 180d / Math.PI, center.Longitude + dLon * 180d / Math.PI);
        }

        public override void SetViewportTransform(Location center, Point viewportCenter, double zoomLevel, double heading)
        {
            if (projectionCenter == null)
            {
                projectionCenter = center;
            }
            base.SetViewportTransform(center, viewportCenter, zoomLevel, heading);
        }
    }

    /// <summary>
    /// The sphere seen from infinitely far away; shows one hemisphere.
    /// </summary>
    public class OrthographicProjection : AzimuthalProjection
    {
        protected override double RadialScale(double cosDistance)
        {
            return 1d;
        }

        protected override double AngularDistance(double rho)
        {
            return Math.Asin(Math.Min(rho, 1d));
        }
    }

    /// <summary>
    /// Great circles become straight lines; shows less than a hemisphere.
    /// </summary>
    public class GnomonicProjection : AzimuthalProjection
    {
        protected override double RadialScale(double cosDistance)
        {
            return 1d / cosDistance;
        }

        protected override double AngularDistance(double rho)
        {
            return Math.Atan(rho);
        }
    }

    /// <summary>
    /// Conformal azimuthal projection from the point opposite the center.
    /// </summary>
    public class StereographicProjection : AzimuthalProjection
    {
        protected override double RadialScale(double cosDistance)
        {
            return 2d / (1d + cosDistance);
        }

        protected override double AngularDistance(double rho)
        {
            return 2d * Math.Atan(rho / 2d);
        }
    }
}

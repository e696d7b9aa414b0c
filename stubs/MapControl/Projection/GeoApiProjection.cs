// Stand-in for the XAML map control library (MapControl): a projection through ProjNET, written from this repository's callers.
namespace MapControl.Projection
{
    using System.Windows;
    using ProjNet.CoordinateSystems;
    using ProjNet.CoordinateSystems.Transformations;

    /// <summary>
    /// Projects through a ProjNET coordinate transformation from WGS84 to a projected coordinate
    /// system in meters. The map control creates it without arguments for WMS maps, so it uses
    /// the system the editor's WMS services are set up for: ETRS89 / UTM zone 32N (EPSG:25832).
    /// </summary>
    public class GeoApiProjection : MapProjection
    {
        /// <summary>
        /// EPSG:25832 as OGC well-known text.
        /// </summary>
        private const string Epsg25832Wkt =
            "PROJCS[\"ETRS89 / UTM zone 32N\"," +
            "GEOGCS[\"ETRS89\",DATUM[\"European_Terrestrial_Reference_System_1989\"," +
            "SPHEROID[\"GRS 1980\",6378137,298.257222101,AUTHORITY[\"EPSG\",\"7019\"]]," +
            "TOWGS84[0,0,0,0,0,0,0],AUTHORITY[\"EPSG\",\"6258\"]]," +
            "PRIMEM[\"Greenwich\",0,AUTHORITY[\"EPSG\",\"8901\"]]," +
            "UNIT[\"degree\",0.0174532925199433,AUTHORITY[\"EPSG\",\"9122\"]],AUTHORITY[\"EPSG\",\"4258\"]]," +
            "PROJECTION[\"Transverse_Mercator\"]," +
            "PARAMETER[\"latitude_of_origin\",0],PARAMETER[\"central_meridian\",9]," +
            "PARAMETER[\"scale_factor\",0.9996],PARAMETER[\"false_easting\",500000]," +
            "PARAMETER[\"false_northing\",0]," +
            "UNIT[\"metre\",1,AUTHORITY[\"EPSG\",\"9001\"]]," +
            "AXIS[\"Easting\",EAST],AXIS[\"Northing\",NORTH],AUTHORITY[\"EPSG\",\"25832\"]]";

        private readonly ICoordinateTransformation toProjected;
        private readonly ICoordinateTransformation toGeographic;

        public GeoApiProjection()
        {
            var projected = new CoordinateSystemFactory().CreateFromWkt(Epsg25832Wkt);
            var factory = new CoordinateTransformationFactory();
            toProjected = factory.CreateFromCoordinateSystems(GeographicCoordinateSystem.WGS84, projected);
            toGeographic = factory.CreateFromCoordinateSystems(projected, GeographicCoordinateSystem.WGS84);
        }

        public override Point LocationToPoint(Location location)
        {
            // ProjNET takes longitude as x and latitude as y.
            var (x, y) = toProjected.MathTransform.Transform(location.Longitude, location.Latitude);
            return new Point(x, y);
        }

        public override Location PointToLocation(Point point)
        {
            var (longitude, latitude) = toGeographic.MathTransform.Transform(point.X, point.Y);
            return new Location(latitude, longitude);
        }
    }
}

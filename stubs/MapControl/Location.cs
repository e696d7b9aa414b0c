// Stand-in for the XAML map control library (MapControl): the geographic location types, written from this repository's callers.
namespace MapControl
{
    /// <summary>
    /// A WGS84 position in degrees, as the map's center and the projections use it.
    /// </summary>
    public class Location
    {
        public Location(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; }

        public double Longitude { get; }
    }

    /// <summary>
    /// A WGS84 position in degrees that callers fill in step by step.
    /// </summary>
    public class GeoPoint
    {
        public GeoPoint()
        {
        }

        public GeoPoint(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; set; }

        public double Longitude { get; set; }
    }
}

// Stand-in for GeoJSON.Net: a geographic position, written from this repository's callers.
namespace GeoJSON.Net.Geometry
{
    /// <summary>
    /// A position in degrees. GeoJSON text stores it as [longitude, latitude(, altitude)].
    /// </summary>
    public interface IPosition
    {
        double Latitude { get; }

        double Longitude { get; }

        double? Altitude { get; }
    }

    public class Position : IPosition
    {
        public Position(double latitude, double longitude, double? altitude = null)
        {
            Latitude = latitude;
            Longitude = longitude;
            Altitude = altitude;
        }

        public double Latitude { get; }

        public double Longitude { get; }

        public double? Altitude { get; }
    }
}

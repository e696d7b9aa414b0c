// Stand-in for SharpKml (SharpKml.Core): a geographic position, written from this repository's callers.
namespace SharpKml.Base
{
    /// <summary>
    /// A position in degrees with an optional altitude in metres. The constructor takes latitude
    /// first; KML itself writes the tuple as "longitude,latitude[,altitude]".
    /// </summary>
    public class Vector
    {
        public Vector()
        {
        }

        public Vector(double latitude, double longitude, double altitude)
        {
            Latitude = latitude;
            Longitude = longitude;
            Altitude = altitude;
        }

        public double Latitude { get; set; }

        public double Longitude { get; set; }

        /// <summary>
        /// Null leaves the altitude out of the written tuple.
        /// </summary>
        public double? Altitude { get; set; }

        /// <summary>
        /// The KML coordinate tuple, e.g. "8.5,47.25,12".
        /// </summary>
        internal string ToKmlTuple()
        {
            string tuple = KmlXml.Format(Longitude) + "," + KmlXml.Format(Latitude);
            if (Altitude.HasValue)
            {
                tuple += "," + KmlXml.Format(Altitude.Value);
            }
            return tuple;
        }
    }
}

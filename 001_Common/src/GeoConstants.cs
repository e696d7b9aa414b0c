namespace Common
{
    /// <summary>
    /// Degree-to-metre factor for latitude: 0.001 degrees is about 111 metres.
    /// </summary>
    public static class GeoConstants
    {
        //Used to calculate the GPS-Center on the map
        public const double LENGTH_OF_1_DECIMAL_DEGREE_LAT_IN_METER = 111320;

        public const string EPSG25832 = "epsg:25832";
        public const string EPSG3395 = "epsg:3395";
        public const string EPSG3857 = "epsg:3857";
    }
}

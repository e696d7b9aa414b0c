/*
 * Holds the WKT definitions of three projections as string constants and maps "epsg:NNNN" codes to
 * them through a case-insensitive dictionary. Get("EPSG:3857") and Get("epsg:3857") therefore
 * return the same string. The two WGS 84 projections share one geographic definition, which is
 * joined into them at compile time. The UTM definition embeds its own ETRS89 geographic system
 * instead.
 */
using System;
using System.Collections.Generic;

namespace IntersectionEditor.Wms
{
    /// <summary>
    /// The well-known text (OGC WKT) of each projection that the editor supports for web map
    /// services (Common.Map.WmsProjectionHelper.SupportedProjections), for ProjectionTransformer.
    /// </summary>
    public static class WktStringEnum
    {
        /// <summary>
        /// Because this is a private const, Epsg3857 and Epsg3395 remain compile-time constants;
        /// editing it changes both of those definitions at once.
        /// </summary>
        private const string Wgs84Geogcs =
            "GEOGCS[\"WGS 84\",DATUM[\"WGS_1984\"," +
            "SPHEROID[\"WGS 84\",6378137,298.257223563,AUTHORITY[\"EPSG\",\"7030\"]],AUTHORITY[\"EPSG\",\"6326\"]]," +
            "PRIMEM[\"Greenwich\",0,AUTHORITY[\"EPSG\",\"8901\"]]," +
            "UNIT[\"degree\",0.0174532925199433,AUTHORITY[\"EPSG\",\"9122\"]],AUTHORITY[\"EPSG\",\"4326\"]]";

        /// <summary>
        /// WGS 84 / Pseudo-Mercator, the web map projection.
        /// </summary>
        public const string Epsg3857 =
            "PROJCS[\"WGS 84 / Pseudo-Mercator\"," + Wgs84Geogcs + "," +
            "PROJECTION[\"Popular Visualisation Pseudo-Mercator\"]," +
            "PARAMETER[\"latitude_of_origin\",0],PARAMETER[\"central_meridian\",0]," +
            "PARAMETER[\"scale_factor\",1],PARAMETER[\"false_easting\",0],PARAMETER[\"false_northing\",0]," +
            "UNIT[\"metre\",1,AUTHORITY[\"EPSG\",\"9001\"]]," +
            "AXIS[\"X\",EAST],AXIS[\"Y\",NORTH],AUTHORITY[\"EPSG\",\"3857\"]]";

        /// <summary>
        /// WGS 84 / World Mercator.
        /// </summary>
        public const string Epsg3395 =
            "PROJCS[\"WGS 84 / World Mercator\"," + Wgs84Geogcs + "," +
            "PROJECTION[\"Mercator_1SP\"]," +
            "PARAMETER[\"central_meridian\",0],PARAMETER[\"scale_factor\",1]," +
            "PARAMETER[\"false_easting\",0],PARAMETER[\"false_northing\",0]," +
            "UNIT[\"metre\",1,AUTHORITY[\"EPSG\",\"9001\"]]," +
            "AXIS[\"Easting\",EAST],AXIS[\"Northing\",NORTH],AUTHORITY[\"EPSG\",\"3395\"]]";

        /// <summary>
        /// ETRS89 / UTM zone 32N.
        /// </summary>
        public const string Epsg25832 =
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

        /// <summary>
        /// Keys must carry the "epsg:" prefix, so a bare "3857" finds nothing. A new projection
        /// needs both a constant and an entry in this table, or Get returns null for it.
        /// </summary>
        private static readonly Dictionary<string, string> WktByEpsg = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            { "epsg:3857", Epsg3857 },
            { "epsg:3395", Epsg3395 },
            { "epsg:25832", Epsg25832 },
        };

        /// <summary>
        /// The WKT of a projection given as "epsg:NNNN" (any case), or null for an unsupported one.
        /// </summary>
        public static string Get(string epsg)
        {
            // The null check has to come first because Dictionary.TryGetValue throws
            // ArgumentNullException for a null key.
            return epsg != null && WktByEpsg.TryGetValue(epsg, out string wkt) ? wkt : null;
        }
    }
}

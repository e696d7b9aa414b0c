namespace Map2x.MapServices.Wmts
{
    using System.Linq;

    /// <summary>
    /// Checks parts of WMTS capabilities that the editor's tile layer depends on.
    /// </summary>
    public static class WmtsCapabilitiesValidator
    {
        /// <summary>
        /// Codes of the Web Mercator projection, the only one whose tile matrices the editor's map
        /// shows as zoom levels: EPSG:3857 and its old alias 900913.
        /// </summary>
        private static readonly string[] WebMercatorCodes = { "3857", "900913" };

        /// <summary>
        /// True when the CRS names Web Mercator, in any of the usual forms ("EPSG:3857",
        /// "urn:ogc:def:crs:EPSG::3857", "urn:ogc:def:crs:EPSG:6.18.3:3857"); false for null.
        /// </summary>
        public static bool IsValidSupportedCrs(string supportedCrs)
        {
            if (string.IsNullOrWhiteSpace(supportedCrs))
            {
                return false;
            }

            // The code is the last colon-separated part.
            var code = supportedCrs.Trim().Split(':').Last();
            return WebMercatorCodes.Contains(code);
        }
    }
}

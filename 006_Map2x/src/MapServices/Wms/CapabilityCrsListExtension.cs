namespace Map2x.MapServices.Wms
{
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Checks a capabilities document against a list of coordinate systems.
    /// </summary>
    public static class CapabilityCrsListExtension
    {
        /// <summary>
        /// True when the server offers at least one of the listed CRS names (lower-case, e.g.
        /// "epsg:3857"); false for a null capability or list.
        /// </summary>
        public static bool AreCrsListSupported(this Capability capability, IReadOnlyList<string> crsNames)
        {
            return crsNames != null && crsNames.Any(crsName => capability.IsCrsSupported(crsName));
        }
    }
}

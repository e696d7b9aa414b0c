namespace Map2x.MapServices.Wmts
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Zoom levels of the Web Mercator tile pyramid (the well-known scale set of WMTS, where each
    /// level halves the scale denominator of the previous one).
    /// </summary>
    public static class WmtsCapabilitiesUtility
    {
        /// <summary>
        /// Scale denominator of zoom level 0 (256-pixel tiles, 0.28 mm pixels).
        /// </summary>
        private const double ZoomLevelZeroScaleDenominator = 559082264.0287178;

        private const int MaxZoomLevel = 24;

        /// <summary>
        /// Maps a whole scale denominator (rounded down) to its zoom level, e.g. 559082264 to 0 and
        /// 17471320 to 5.
        /// </summary>
        public static IDictionary<int, int> ScaleDenominatorToZoomLevelDictionary { get; } = CreateScaleDenominatorToZoomLevelDictionary();

        private static IDictionary<int, int> CreateScaleDenominatorToZoomLevelDictionary()
        {
            var dictionary = new Dictionary<int, int>();
            for (var zoomLevel = 0; zoomLevel <= MaxZoomLevel; zoomLevel++)
            {
                dictionary[(int)Math.Floor(ZoomLevelZeroScaleDenominator / Math.Pow(2, zoomLevel))] = zoomLevel;
            }
            return dictionary;
        }
    }
}

// Stand-in for the XAML map control library (MapControl): zoom level and ground resolution conversions, written from this repository's callers.
namespace MapControl
{
    using System;

    /// <summary>
    /// Converts between zoom levels and ground resolutions (meters per pixel). At zoom level z the
    /// world's MapProjection.WorldSize map units are 256 * 2^z pixels wide; the map's projection
    /// tells how many map units one meter on the ground takes at a latitude.
    /// </summary>
    public static class MapConverter
    {
        /// <summary>
        /// Meters on the ground per pixel at a latitude and zoom level in the map's projection.
        /// On Web Mercator: about 156543.03 at zoom 0 on the equator, half of that at latitude 60.
        /// </summary>
        public static double GroundResolution(double latitude, int zoomLevel, Map map)
        {
            return MapProjection.WorldSize / (256d * Math.Pow(2d, zoomLevel)) / map.MapProjection.GetScaleFactor(latitude);
        }

        /// <summary>
        /// The (fractional) zoom level at which the map's projection has the given ground
        /// resolution at a latitude; the inverse of GroundResolution.
        /// </summary>
        public static double ToZoomLevel(double latitude, double groundResolution, Map map)
        {
            return Math.Log(MapProjection.WorldSize / (256d * groundResolution * map.MapProjection.GetScaleFactor(latitude)), 2d);
        }

        /// <summary>
        /// The whole zoom level, on a projection that keeps lengths (the WMS projection), whose
        /// ground resolution is nearest to the given one.
        /// </summary>
        public static double ToZoomLevelWms(double groundResolution)
        {
            return Math.Round(Math.Log(MapProjection.WorldSize / (256d * groundResolution), 2d));
        }

        /// <summary>
        /// The whole WMS zoom level that shows the ground resolution of a Web Mercator zoom level at
        /// a location. At latitude 48 that is one level more, since cos(48°) is about 2^-0.58.
        /// </summary>
        public static double ToZoomLevelWms(Location location, int zoomLevel)
        {
            var webMercatorResolution = MapProjection.WorldSize / (256d * Math.Pow(2d, zoomLevel))
                * Math.Cos(location.Latitude * Math.PI / 180d);
            return ToZoomLevelWms(webMercatorResolution);
        }
    }
}

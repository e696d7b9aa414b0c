/*
 * Builds the optional custom WMTS tile layer from the editor configuration.
 */
using MapControl;
using MapControl.Core.ImageLayer;
using Common.Config;

namespace IntersectionEditor.Wmts
{
    public static class WmtsMapTileLayerGenerator
    {
		public static MapTileLayer GenerateWmtsMapTileLayer()
        {
            var layerUrl = ConfigurationSet.GetInstance().EditorConfig.WebMapTileServiceConfig.LayerUrl;
            // With no layer URL configured, the method returns null instead of a layer.
            if (string.IsNullOrEmpty(layerUrl))
            {
                return null;
            }
            var mapTileLayer = new WebMapTileServiceLayer()
            {
                SourceName = "CustomWebMapTileService",
                Description = "CustomWebMapTileService",
                TileSource = new TileSource()
                {
                    UriFormat = ConfigurationSet.GetInstance().EditorConfig.WebMapTileServiceConfig.LayerUrl.Replace("{TileMatrix}", "{z}").Replace("{TileCol}", "{x}").Replace("{TileRow}", "{y}"),
                },
                MinZoomLevel = ConfigurationSet.GetInstance().EditorConfig.WebMapTileServiceConfig.MinZoomLevel,
                MaxZoomLevel = ConfigurationSet.GetInstance().EditorConfig.WebMapTileServiceConfig.MaxZoomLevel
            };
            return mapTileLayer;
        }
    }
}

/*
 * Plain settings for a web map tile service: capabilities URL, layer identifier, style, tile
 * matrix set, layer URL and a zoom range.
 */
namespace Common.Config
{
    public class WebMapTileServiceConfig
    {
        public string CapabilitiesUrl { get; set; }

        public string LayerIdentifier { get; set; }

        public string LayerStyle { get; set; }

        public string LayerTileMatrixSet { get; set; }

        public string LayerUrl { get; set; }

        public int MinZoomLevel { get; set; }

        public int MaxZoomLevel { get; set; }
    }
}

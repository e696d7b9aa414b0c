/*
 * Plain settings for a web map service: URL, layers, capabilities, center point, bounding box,
 * proxy URL and projection, kept inside the editor configuration.
 */
using Common.Map;
using System.Windows;

namespace Common.Config
{
    public class WebMapServiceConfig
    {
        public string WebMapServiceUrl { get; set; }

        public string WebMapServiceLayers { get; set; }

        public string WebMapServiceCapabilities { get; set; }

        public Point WmsCenterPoint { get; set; }

        public BoundingBox BoundingBox { get; set; }

        public string ProxyUrl { get; set; }

        public string Projection { get; set; }
    }
}

// Stand-in for the XAML map control library (MapControl): tile layers and their tile source, written from this repository's callers.
namespace MapControl
{
    using System.Windows;

    /// <summary>
    /// The address pattern of a tile server, with {x}, {y} and {z} for the tile column, row and
    /// zoom level.
    /// </summary>
    public class TileSource
    {
        public string UriFormat { get; set; }
    }

    /// <summary>
    /// A base layer of map tiles. It holds its tile source and zoom range; tiles are not
    /// downloaded or drawn.
    /// </summary>
    public class MapTileLayer : FrameworkElement
    {
        /// <summary>
        /// The tile address pattern of the OpenStreetMap layer; set it before the layer is made.
        /// </summary>
        public static string OsmUriFormat { get; set; }

        /// <summary>
        /// A new OpenStreetMap layer on OsmUriFormat for each call, so each map gets its own
        /// element.
        /// </summary>
        public static MapTileLayer OpenStreetMapTileLayer
        {
            get
            {
                return new MapTileLayer
                {
                    SourceName = "OpenStreetMap",
                    Description = "© [OpenStreetMap Contributors](http://www.openstreetmap.org/copyright)",
                    TileSource = new TileSource { UriFormat = OsmUriFormat },
                    MaxZoomLevel = 19
                };
            }
        }

        public string SourceName { get; set; }

        public string Description { get; set; }

        public TileSource TileSource { get; set; }

        public int MinZoomLevel { get; set; }

        public int MaxZoomLevel { get; set; } = 18;
    }

    /// <summary>
    /// A tile layer of Google static map images, requested with an API key.
    /// </summary>
    public class GoogleStaticTileImageLayer : MapTileLayer
    {
        private readonly string apiKey;

        public GoogleStaticTileImageLayer(string apiKey)
        {
            this.apiKey = apiKey;
        }
    }
}

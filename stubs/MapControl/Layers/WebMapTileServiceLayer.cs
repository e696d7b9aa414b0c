// Stand-in for the XAML map control library (MapControl): the WMTS tile layer, written from this repository's callers.
namespace MapControl.Core.ImageLayer
{
    /// <summary>
    /// A tile layer of a Web Map Tile Service; its UriFormat holds the service's tile template.
    /// </summary>
    public class WebMapTileServiceLayer : MapTileLayer
    {
    }
}

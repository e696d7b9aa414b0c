/*
 * Holds one prebuilt layer element per map type and tracks which one is current. Change
 * notifications cover both the name and the layer, so bindings to either refresh together.
 * MapControl's constructor builds it and reads CurrentMapLayer, and SetMapType assigns
 * CurrentMapLayerName before reading CurrentMapLayer again.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using MapControl;

namespace APIMapControl {

    using Point = System.Windows.Point;

    /// <summary>
    /// Map types.
    /// </summary>
    public class MapTypes : INotifyPropertyChanged {
        private readonly string googleMapsApiKey;
        private readonly IDictionary<MapType, UIElement> mapLayers;

        private MapType currentMapLayerName = MapType.OpenStreetMap;

        public MapTypes(string googleMapsApiKey, MapTileLayer wmtsLayer) {
            this.googleMapsApiKey = googleMapsApiKey;

            // The three entries are built once and reused, so switching back to a type returns the
            // same element instance; the WebMapTileService entry is the layer the caller passed
            // in.
            mapLayers = new Dictionary<MapType, UIElement> {
                { MapType.OpenStreetMap, MapTileLayer.OpenStreetMapTileLayer },
                { MapType.GoogleStaticImageMap, new GoogleStaticTileImageLayer(googleMapsApiKey) {
                        SourceName = "Google Map Static",
                        Description = "Google Map Static",
                        MinZoomLevel = 1,
                        MaxZoomLevel = 21,
                        TileSource = new TileSource { UriFormat = "https://maps.googleapis.com/maps/api/staticmap?maptype=satellite" } } },
                { MapType.WebMapTileService, wmtsLayer }
            };
        }

        /// <summary>
        /// Occurs when property value changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Gets or sets name of current map layer.
        /// </summary>
        public MapType CurrentMapLayerName {
            get {
                return currentMapLayerName;
            }
            set {
                currentMapLayerName = value;
                // Both names are raised because CurrentMapLayer is derived from the stored name.
                // Nothing is raised without subscribers, and an unchanged value still raises both.
                if (PropertyChanged != null) {
                    PropertyChanged(this, new PropertyChangedEventArgs(nameof(CurrentMapLayerName)));
                    PropertyChanged(this, new PropertyChangedEventArgs(nameof(CurrentMapLayer)));
                }
            }
        }

        /// <summary>
        /// Gets current map layer.
        /// </summary>
        public UIElement CurrentMapLayer {
            get {
                // Uses the dictionary indexer, so a type with no entry throws KeyNotFoundException
                // rather than returning null.
                return mapLayers[currentMapLayerName];
            }
        }
    }
}

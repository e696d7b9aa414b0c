/*
 * Editor settings: an API key, web map service and web map tile service settings, and a user
 * default value. The constructor creates both service objects so they are not null on a fresh
 * instance, and Overload copies each non-null value from a loaded configuration.
 */
namespace Common.Config
{
    public class EditorConfiguration
    {
        public const string NA = "API_key_is_not_available";

        public EditorConfiguration()
        {
            WebMapServiceConfig = new WebMapServiceConfig();
            WebMapTileServiceConfig = new WebMapTileServiceConfig();
        }


        /// <summary>
        /// Google Maps Api Key
        /// </summary>
        public string GoogleMapsAPIKey { get; set; }

        /// <summary>
        /// Web Map Service
        /// </summary>
        public WebMapServiceConfig WebMapServiceConfig { get; set; }

        /// <summary>
        /// Web Map Tile Service
        /// </summary>
        public WebMapTileServiceConfig WebMapTileServiceConfig { get; set; }

        /// <summary>
        /// User default
        /// </summary>
        public string UserDefault { get; set; }


        public void Overload(EditorConfiguration editorConfig)
        {
            if (editorConfig == null) return;
            if (editorConfig.GoogleMapsAPIKey != null) GoogleMapsAPIKey = editorConfig.GoogleMapsAPIKey;
            // A loaded service object replaces the current one as a whole reference, not field by
            // field, so all of its fields take effect together.
            if (editorConfig.WebMapServiceConfig != null) WebMapServiceConfig = editorConfig.WebMapServiceConfig;
            if (editorConfig.WebMapTileServiceConfig != null) WebMapTileServiceConfig = editorConfig.WebMapTileServiceConfig;
            if (editorConfig.UserDefault != null) UserDefault = editorConfig.UserDefault;
        }
    }
}

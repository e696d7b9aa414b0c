/*
 * Exposes the general, graphic and editor configuration to a property grid: the category,
 * description and display-name attributes label each property, and the three configuration objects
 * are hidden with Browsable(false). Every property reads and writes through the objects fetched
 * from ConfigurationSet.GetInstance() in the constructor, so no values are held here. Colors are
 * kept as strings and converted on each access, and the Google Maps key is stored in the form
 * returned by ConfigConstants.Encrypt. Changing a WMS or WMTS capabilities source clears the
 * fields chosen from the previous one and shows a guide message. The WMS and WMTS setters raise
 * PropertyChanged, except HttpProxy; language, color and key setters raise none.
 */
using Caliburn.Micro;
using Common;
using Common.Attributes;
using Common.Config;
using Common.EventMessages;
using Common.Properties;
using Common.Utilities;
using Common.ViewModels;
using DevExpress.Utils;
using log4net;
using Map2x.Annotations;
using System;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Runtime.CompilerServices;
using System.Windows.Media;


namespace Map2x.ViewModels
{
    [Export(typeof(ConfigurationViewModel))]
    public class ConfigurationViewModel : INotifyPropertyChanged
    {
        [Browsable(false)]
        public GraphicConfiguration GraphicConfig { get; set; }       
        [Browsable(false)]
        public GeneralConfiguration GeneralConfig { get; set; }
        [Browsable(false)]
        public EditorConfiguration EditorConfig { get; set; }

        /// <summary>
        /// Used to publish error messages from the Google Maps key getter; it may be null, so each
        /// use goes through the null-conditional operator.
        /// </summary>
        private readonly IEventAggregator events;

        [DisplayCategory("GeneralSetting")]
        [LocalizedDisplayName("Language")]
        public LanguageType CurrentLanguage
        {
            // The language is held by GeneralConfig and reached only through its GetLangType and
            // SetLangType methods.
            get => GeneralConfig.GetLangType();
            set => GeneralConfig.SetLangType(value);
        }

        [DisplayCategory("GraphicSetting")]
        [DisplayDescription("SetIngressColor")]
        [LocalizedDisplayName("IngressColor")]
        public Color IngressColor
        {
            // The color is stored as a string, so the getter parses it with ColorConverter on
            // every read and the stored text must be in a form ColorConverter accepts, such as
            // "#FFFF0000" for opaque red.
            get { return (Color)ColorConverter.ConvertFromString(GraphicConfig.IngressColor); }
            set
            {
                // Color.ToString writes the #AARRGGBB form, so setting opaque red stores
                // "#FFFF0000", which the getter parses back to the same color.
                GraphicConfig.IngressColor = value.ToString();
            }
        }
        
        [DisplayCategory("GraphicSetting")]
        [DisplayDescription("SetEgressColor")]
        [LocalizedDisplayName("EgressColor")]
        public Color EgressColor
        {
            get { return (Color)ColorConverter.ConvertFromString(GraphicConfig.EgressColor); }
            set
            {
                GraphicConfig.EgressColor = value.ToString();
            }
        }
        
        [DisplayCategory("GraphicSetting")]
        [DisplayDescription("SetBothLaneColor")]
        [LocalizedDisplayName("LaneBorderBothDir")]
        public Color LaneBorderBothDir
        {
            // Same string round trip as IngressColor, backed by BorderBotDirColor.
            get { return (Color)ColorConverter.ConvertFromString(GraphicConfig.BorderBotDirColor); }
            set
            {
                GraphicConfig.BorderBotDirColor = value.ToString();
            }
        }
        
        [DisplayCategory("GraphicSetting")]
        [DisplayDescription("SetNoLaneColor")]
        [LocalizedDisplayName("LaneBorderNoDir")]
        public Color LaneBorderNoDir
        {
            get { return (Color)ColorConverter.ConvertFromString(GraphicConfig.BorderNoDirColor); }
            set
            {
                GraphicConfig.BorderNoDirColor = value.ToString();
            }
        }

        [DisplayCategory("GoogleMapSetting")]
        [DisplayDescription("KeyGoogleMap")]
        [LocalizedDisplayName("GoogleMapsApiKey")]
        public string GoogleMapsAPIKey
        {
            get
            {
                try
                {
                    // The stored value is what the setter produced with Encrypt; it is handed over
                    // with the same two values SSAP and TLAS that the setter uses.
                    return ConfigConstants.GetGoogleMapsAPIKey(IntersectionEditor.ViewModels.MapViewModel.SSAP, BaseViewModel.TLAS, EditorConfig.GoogleMapsAPIKey, true);
                }
                catch(Exception e)
                {
                    // A failure is logged when a logger is available, reported to the user as a
                    // system error when an aggregator was injected, and the getter then falls back
                    // to an empty string.
                    Logger.GetLog?.Invoke().Error(e.Message, e);
                    events?.PublishOnUIThread(new InfoEventMessage(DateTime.Now, InfoLevelEnum.ERROR, null, Resources.GoogleKeyNA, InfoTypeEnum.SYSTEM_ERROR));
                }
                
                return string.Empty;
            }
            // The entered key is passed through ConfigConstants.Encrypt before it is written to
            // EditorConfig, which is the form the getter expects to read back.
            set => EditorConfig.GoogleMapsAPIKey = ConfigConstants.Encrypt(IntersectionEditor.ViewModels.MapViewModel.SSAP, BaseViewModel.TLAS, value);
        }
        
        [DisplayCategory("WebMapServiceSetting")]
        [DisplayDescription("WmsCapabilities")]
        [LocalizedDisplayName("WmsCapabilities")]
        public string WmsCapabilities
        {
            get => EditorConfig.WebMapServiceConfig.WebMapServiceCapabilities;
            set
            {
                // The new capabilities are stored and announced before the URL and layers are
                // cleared, so the grid sees the source change first.
                EditorConfig.WebMapServiceConfig.WebMapServiceCapabilities = value;
                OnPropertyChanged(nameof(WmsCapabilities));
                // Only a non-null source shows the layer-selection guide; setting null still
                // clears the URL and layers.
                if (value != null)
                {
                    MessageBoxUtility.ShowExclamation(Resources.SelectWmsLayerGuide);
                }
                // The URL and layers belonged to the previous capabilities, so they are reset
                // through their own setters, which raise their change notifications.
                WebMapServiceUrl = "";
                WebMapServiceLayers = "";
            }
        }

        [DisplayCategory("WebMapServiceSetting")]
        [DisplayDescription("WmsUrl")]
        [LocalizedDisplayName("WmsUrl")]
        public string WebMapServiceUrl
        {
            get => EditorConfig.WebMapServiceConfig.WebMapServiceUrl;
            set
            {
                EditorConfig.WebMapServiceConfig.WebMapServiceUrl = value;
                OnPropertyChanged(nameof(WebMapServiceUrl));
            }
        }

        [DisplayCategory("WebMapServiceSetting")]
        [DisplayDescription("LayersWebMap")]
        [LocalizedDisplayName("LayersWebMap")]
        public string WebMapServiceLayers
        {
            get => EditorConfig.WebMapServiceConfig.WebMapServiceLayers;
            set
            {
                EditorConfig.WebMapServiceConfig.WebMapServiceLayers = value;
                OnPropertyChanged(nameof(WebMapServiceLayers));
            }
        }

        [DisplayCategory("WebMapServiceSetting")]
        [DisplayDescription("HttpProxyUrl")]
        [LocalizedDisplayName("HttpProxyUrl")]
        public string HttpProxy
        {
            get => EditorConfig.WebMapServiceConfig.ProxyUrl;
            // Unlike the other WMS setters, this one raises no PropertyChanged.
            set => EditorConfig.WebMapServiceConfig.ProxyUrl = value;
        }

        [DisplayCategory("WebMapTileServiceSetting")]
        [DisplayDescription("WebMapTileServiceCapabilitiesUrl")]
        [LocalizedDisplayName("WebMapTileServiceCapabilitiesUrl")]
        public string WebMapTileServiceCapabilitiesUrl
        {
            get => EditorConfig.WebMapTileServiceConfig.CapabilitiesUrl;
            set
            {
                // As in WmsCapabilities, the new value is stored and announced first, then the
                // guide is shown only for a non-null value.
                EditorConfig.WebMapTileServiceConfig.CapabilitiesUrl = value;
                OnPropertyChanged(nameof(WebMapTileServiceCapabilitiesUrl));
                if (value != null)
                {
                    MessageBoxUtility.ShowExclamation(Resources.SelectWmtsLayerGuide);
                }
                // Every layer choice made from the previous capabilities is cleared through its
                // setter so each raises PropertyChanged; the direct write to LayerIdentifier after
                // them raises none.
                WebMapTileServiceLayerUrl = string.Empty;
                WebMapTileServiceLayer = string.Empty;
                WebMapTileServiceLayerStyle = string.Empty;
                WebMapTileServiceLayerTileMatrixSet = string.Empty;
                EditorConfig.WebMapTileServiceConfig.LayerIdentifier = string.Empty;
            }
        }

        [DisplayCategory("WebMapTileServiceSetting")]
        [DisplayDescription("WebMapTileServiceLayerUrl")]
        [LocalizedDisplayName("WebMapTileServiceLayerUrl")]
        public string WebMapTileServiceLayerUrl
        {
            get => EditorConfig.WebMapTileServiceConfig.LayerUrl;
            set
            {
                EditorConfig.WebMapTileServiceConfig.LayerUrl = value;
                OnPropertyChanged(nameof(WebMapTileServiceLayerUrl));
            }
        }

        [DisplayCategory("WebMapTileServiceSetting")]
        [DisplayDescription("WebMapTileServiceLayer")]
        [LocalizedDisplayName("WebMapTileServiceLayer")]
        public string WebMapTileServiceLayer
        {
            // This property is backed by LayerIdentifier, the same field the capabilities setter
            // clears.
            get => EditorConfig.WebMapTileServiceConfig.LayerIdentifier;
            set
            {
                EditorConfig.WebMapTileServiceConfig.LayerIdentifier = value;
                OnPropertyChanged(nameof(WebMapTileServiceLayer));
            }
        }

        [DisplayCategory("WebMapTileServiceSetting")]
        [DisplayDescription("WebMapTileServiceLayerStyle")]
        [LocalizedDisplayName("WebMapTileServiceLayerStyle")]
        public string WebMapTileServiceLayerStyle
        {
            get => EditorConfig.WebMapTileServiceConfig.LayerStyle;
            set
            {
                EditorConfig.WebMapTileServiceConfig.LayerStyle = value;
                OnPropertyChanged(nameof(WebMapTileServiceLayerStyle));
            }
        }

        [DisplayCategory("WebMapTileServiceSetting")]
        [DisplayDescription("WebMapTileServiceLayerTileMatrixSet")]
        [LocalizedDisplayName("WebMapTileServiceLayerTileMatrixSet")]
        public string WebMapTileServiceLayerTileMatrixSet
        {
            get => EditorConfig.WebMapTileServiceConfig.LayerTileMatrixSet;
            set
            {
                EditorConfig.WebMapTileServiceConfig.LayerTileMatrixSet = value;
                OnPropertyChanged(nameof(WebMapTileServiceLayerTileMatrixSet));
            }
        }

        [ImportingConstructor]
        public ConfigurationViewModel(IEventAggregator events)
        {
            // Assigned first so the key getter can report errors; Subscribe is skipped when no
            // aggregator is injected.
            this.events = events;
            events?.Subscribe(this);
            // All three sections must be in place before the grid reads any property, since every
            // getter dereferences them without a null check.
            GeneralConfig = ConfigurationSet.GetInstance().GeneralConfig;
            EditorConfig = ConfigurationSet.GetInstance().EditorConfig;
            GraphicConfig = ConfigurationSet.GetInstance().GraphicConfig;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        [NotifyPropertyChangedInvocator]
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            // The callers here pass nameof explicitly; CallerMemberName fills in the calling
            // member's name when they do not.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}

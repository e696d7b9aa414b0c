/*
 * Settings dialog that edits configuration through the imported ConfigurationVM and lets the user
 * browse WMS or WMTS server layers. OK copies the editor, general and graphic sections into the
 * shared ConfigurationSet and writes that set to the config file. Cancel reloads the shared set
 * from the same file. The layer commands fetch a capabilities document over HTTP, or reuse a copy
 * cached under its URL. They then open a WmsViewModel or WmtsLayerSelectionViewModel, which writes
 * the chosen layer back into ConfigurationVM. Any exception during fetching, parsing or showing
 * those dialogs is logged and reported in a message box.
 */
using BruTile.Wmts.Generated;
using Caliburn.Micro;
using Common.Cache;
using Common.Config;
using Common.Map;
using Common.Properties;
using Common.Utilities;
using Common.ViewModels;
using Map2x.MapServices.Wms;
using System;
using System.ComponentModel.Composition;
using System.IO;
using System.Net.Http;
using System.Windows;
using System.Windows.Input;
using System.Xml.Linq;
using System.Xml.Serialization;

namespace Map2x.ViewModels
{
    [Export(typeof(SettingViewModel))]
    public class SettingViewModel : DialogViewModel
    {
        private IWindowManager windowManager;

        [Import]
        public ConfigurationViewModel ConfigurationVM { get; private set; }

        public ICommand SelectWmsLayerCommand { get; protected set; }

        public ICommand SelectWmtsLayerCommand { get; protected set; }

        [ImportingConstructor]
        public SettingViewModel(IEventAggregator events, IWindowManager windowManager)
            : base(events)
        {
            this.windowManager = windowManager;
        }

        public override void ExecuteOK()
        {
            ConfigurationSet.GetInstance().EditorConfig = ConfigurationVM.EditorConfig;
            ConfigurationSet.GetInstance().GeneralConfig = ConfigurationVM.GeneralConfig;
            ConfigurationSet.GetInstance().GraphicConfig = ConfigurationVM.GraphicConfig;
            // The three sections are copied in before the write, so the file receives the edited
            // values rather than the previously loaded ones.
            ConfigurationSet.GetInstance().WriteConfigFile(ConfigConstants.CONFIG_PATH);
            MessageBoxUtility.ShowExclamation(Resources.TooltipSetting);
            State = DialogState.OK;
            Clipboard.Clear();
            TryClose();
        }

        public override void ExecuteCancel()
        {
            // Reading the file replaces whatever the shared set held in memory with the last saved
            // values.
            ConfigurationSet.GetInstance().ReadConfigFile(ConfigConstants.CONFIG_PATH);
            State = DialogState.CANCEL;
            Clipboard.Clear();
            TryClose();
        }

        protected bool CanExecuteSelectWmsLayer()
        {
            // Only enable this command when the url is not empty
            return !string.IsNullOrWhiteSpace(ConfigurationVM.WmsCapabilities);
        }

        protected void ExecuteSelectWmsLayer()
        {
            string capabilitiesUrl = ConfigurationVM.EditorConfig.WebMapServiceConfig.WebMapServiceCapabilities;

            if (string.IsNullOrWhiteSpace(capabilitiesUrl))
            {
                MessageBoxUtility.ShowInfo(Resources.WmsCapabilitiesUrlEmpty);
            }

            try
            {
                // The cache is keyed by the capabilities URL, so a second browse of the same
                // server skips the download.
                object value = CachingProvider.GetSingleton().GetItem(capabilitiesUrl, false);
                Capability capabilities = new Capability();
                if (null == value)
                {
                    HttpClient httpClient = new HttpClient();
                    // The download runs synchronously by blocking on the task, and only the
                    // document's root element is kept on the Capability.
                    using (var stream = httpClient.GetStreamAsync(capabilitiesUrl).GetAwaiter().GetResult())
                    {
                        capabilities.XElement = XDocument.Load(stream).Root;
                    }

                    // The projection check runs before caching, so a server that is rejected is
                    // not stored and is fetched again on the next attempt.
                    if (!WmsServerSupportsRequiredProjections(capabilities))
                    {
                        return;
                    }

                    CachingProvider.GetSingleton().AddItem(capabilitiesUrl, capabilities);
                }
                else
                {
                    capabilities = value as Capability;

                    // A cached entry is checked again every time, which shows the same
                    // unsupported-projection message on each attempt.
                    if (!WmsServerSupportsRequiredProjections(capabilities))
                    {
                        return;
                    }
                }

                // The endpoint is written into the configuration before the layer dialog opens, so
                // it stays set whatever the user does in that dialog.
                ConfigurationVM.WebMapServiceUrl = capabilities.GetWmsEndPoint();
                WmsViewModel wms = new WmsViewModel(events, capabilities, ConfigurationVM);
                windowManager.ShowDialog(wms);
            }
            catch (Exception ex)
            {
                Common.Logger.GetLog().Error($"Exception when processing the provided WMS capabilities URL: {ex}");
                MessageBoxUtility.ShowInfo(Resources.ErrorWhenProcessingWmsCapabilitiesURL);
            }
        }

        protected bool CanExecuteSelectWmtsLayer()
        {
            // Only enable this command when the url is not empty
            return !string.IsNullOrWhiteSpace(ConfigurationVM.WebMapTileServiceCapabilitiesUrl);
        }

        protected void ExecuteSelectWmtsLayer()
        {
            string capabilitiesUrl = ConfigurationVM.EditorConfig.WebMapTileServiceConfig.CapabilitiesUrl;

            if (string.IsNullOrWhiteSpace(capabilitiesUrl))
            {
                MessageBoxUtility.ShowInfo(Resources.WmtsCapabilitiesUrlEmpty);
            }

            try
            {
                Capabilities capabilities;
                var value = CachingProvider.GetSingleton().GetItem(capabilitiesUrl, false);
                if (value != null)
                {
                    capabilities = value as Capabilities;
                }
                else
                {
                    // WMTS capabilities are deserialized into the generated Capabilities type.
                    // There is no projection check here; the tile matrix set's CRS is validated
                    // later, when a layer is confirmed in WmtsLayerSelectionViewModel.
                    XmlSerializer capabilitesXmlSerializer = new XmlSerializer(typeof(Capabilities));
                    HttpClient httpClient = new HttpClient();
                    using (var stream = httpClient.GetStreamAsync(capabilitiesUrl).GetAwaiter().GetResult())
                    using (var streamReader = new StreamReader(stream))
                    {
                        capabilities = (Capabilities)capabilitesXmlSerializer.Deserialize(streamReader);
                    }

                    // The deserialized document is cached without any validation, so later browses
                    // reuse it as-is.
                    CachingProvider.GetSingleton().AddItem(capabilitiesUrl, capabilities);
                }

                WmtsLayerSelectionViewModel wmts = new WmtsLayerSelectionViewModel(events, capabilities, ConfigurationVM);
                windowManager.ShowDialog(wmts);
            }
            catch (Exception ex)
            {
                Common.Logger.GetLog().Error($"Exception when processing the provided WMTS capabilities URL: {ex}");
                MessageBoxUtility.ShowInfo(Resources.ErrorWhenProcessingWmtsCapabilitiesURL);
            }
        }

        /// <summary>
        /// On failure it shows the resource text followed by all of
        /// WmsProjectionHelper.SupportedProjections joined with ", ", then returns false so the
        /// caller aborts.
        /// </summary>
        private bool WmsServerSupportsRequiredProjections(Capability capabilities)
        {
            var ok = capabilities.AreCrsListSupported(WmsProjectionHelper.SupportedProjections);
            if (!ok)
            {
                MessageBoxUtility.ShowInfo(Resources.NotSupportWms + string.Join(", ", WmsProjectionHelper.SupportedProjections));
            }

            return ok;
        }
    }
}

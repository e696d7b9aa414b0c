/*
 * Dialog that lists the layers of a deserialized WMTS Capabilities document. The constructor
 * extracts the service title, abstract and layer list once. On OK it validates the chosen layer
 * and writes its identifier, style, tile matrix set, resource URL template and zoom range into the
 * ConfigurationViewModel. The checks in ExecuteOK run in order. Each failure shows a message and
 * returns without closing, leaving the settings unchanged. With no selection the dialog closes and
 * no settings change.
 */
using BruTile.Wmts;
using BruTile.Wmts.Generated;
using Caliburn.Micro;
using Common.Config;
using Common.Properties;
using Common.Utilities;
using Common.ViewModels;
using IntersectionEditor.Wms;
using Map2x.MapServices;
using Map2x.MapServices.Wmts;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Map2x.ViewModels
{
    public class WmtsLayerSelectionViewModel : DialogViewModel
    {
        private readonly Capabilities _wmtsCapabilities;
        private readonly ConfigurationViewModel _configurationVm;

        public MapServiceInfo MapServiceInfo { get; private set; }

        public IReadOnlyList<WmtsMapLayer> AvailableLayers { get; private set; }

        public WmtsMapLayer SelectedLayer { get; set; }

        public WmtsLayerSelectionViewModel(IEventAggregator events, Capabilities wmtsCapabilities, ConfigurationViewModel configurationViewModel)
            : base(events)
        {
            _wmtsCapabilities = wmtsCapabilities;
            _configurationVm = configurationViewModel;
            ExtractBasicDataFromWmtsCapabilities(wmtsCapabilities);
        }

        public void ExtractBasicDataFromWmtsCapabilities(Capabilities wmtsCapabilities)
        {
            MapServiceInfo = new MapServiceInfo
                       {
                Title = wmtsCapabilities.ServiceIdentification?.Title?.FirstOrDefault()?.Value ?? string.Empty,
                Abstract = wmtsCapabilities.ServiceIdentification?.Abstract?.FirstOrDefault()?.Value ?? string.Empty
            };

            AvailableLayers = wmtsCapabilities.GetWmtsMapLayers().ToList();
        }

        public override void ExecuteOK()
        {
            if (SelectedLayer == null)
            {
                base.ExecuteOK();
                return;
            }

            // Any layer declaring one or more dimensions is rejected.
            if (SelectedLayer.LayerType?.Dimension?.Length > 0)
            {
                MessageBoxUtility.ShowExclamation(Resources.InvalidWmtsCapabilities_LayerHasExtraDimentions);
                return;
            }

            if (SelectedLayer.LayerType?.ResourceURL == null || SelectedLayer.LayerType.ResourceURL.Length == 0)
            {
                MessageBoxUtility.ShowExclamation(Resources.InvalidWmtsCapabilities_LayerDoesNotHaveAnyResourceUrl);
                return;
            }

            // Only the first image-tile resource URL is used. When there is none, the template is
            // empty and the validity check below decides.
            var resourceUrls = SelectedLayer.LayerType.ResourceURL.GetImageTileResourceUrls();
            var resourceUrlTemplate = resourceUrls.FirstOrDefault()?.template ?? string.Empty;
            var isValidResourceUrl = resourceUrlTemplate.IsValidWmtsResourceUrlTemplate();
            if (!isValidResourceUrl)
            {
                MessageBoxUtility.ShowExclamation(string.Format(Resources.InvalidWmtsCapabilities_LayerDoesNotHaveValidResourceUrl, resourceUrlTemplate));
                return;
            }

            string selectedLayerTitle = SelectedLayer.Title ?? string.Empty;
            string selectedLayerStyle = SelectedLayer.Style ?? string.Empty;
            string selectedLayerTileMatrixSet = SelectedLayer.TileMatrixSet ?? string.Empty;

            // Only {Style} and {TileMatrixSet} are filled here, and other placeholders stay in the
            // template. For example, .../{Style}/{TileMatrixSet}/{TileMatrix} with style default
            // and set grid becomes .../default/grid/{TileMatrix}.
            if (resourceUrlTemplate.Contains("{Style}"))
            {
                if (string.IsNullOrEmpty(selectedLayerStyle))
                {
                    MessageBoxUtility.ShowExclamation(Resources.InvalidWmtsCapabilities_ResourceUrlRequiresStyleButNoStyleISelected);
                    return;
                }
                else
                {
                    resourceUrlTemplate = resourceUrlTemplate.Replace("{Style}", selectedLayerStyle);
                }
            }

            if (resourceUrlTemplate.Contains("{TileMatrixSet}"))
            {
                if (string.IsNullOrEmpty(SelectedLayer.TileMatrixSet))
                {
                    MessageBoxUtility.ShowExclamation(Resources.InvalidWmtsCapabilities_ResourceUrlRequiresTileMatrixSetButNoTmsSelected);
                    return;
                }
                else
                {
                    resourceUrlTemplate = resourceUrlTemplate.Replace("{TileMatrixSet}", selectedLayerTileMatrixSet);
                }
            }

            // The tile matrix set is found by an exact, case-sensitive match of its identifier
            // against the layer's set, and it must also pass the supported-CRS check.
            var tileMatrixSet = _wmtsCapabilities?.Contents?.TileMatrixSet?.FirstOrDefault(tms => string.Equals(tms.Identifier?.Value, selectedLayerTileMatrixSet));
            if (tileMatrixSet == null || !WmtsCapabilitiesValidator.IsValidSupportedCrs(tileMatrixSet.SupportedCRS))
            {
                MessageBoxUtility.ShowExclamation(Resources.InvalidWmtsCapabilities_TileMatrixSetDoesNotSupportRequiredProjection);
                return;
            }

            // The smallest scale denominator is the most detailed level, so it sets the maximum
            // zoom, and the largest sets the minimum zoom.
            var maxScaleDenominator = tileMatrixSet.TileMatrix.Min(tm => tm.ScaleDenominator);
            var minScaleDenominator = tileMatrixSet.TileMatrix.Max(tm => tm.ScaleDenominator);

            // Denominators are floored to integer keys, for example 1000.7 becomes 1000, and each
            // must be a key of the dictionary. The layer setting below falls back to the title
            // when the layer has no identifier.
            _configurationVm.EditorConfig.WebMapTileServiceConfig.MinZoomLevel = WmtsCapabilitiesUtility.ScaleDenominatorToZoomLevelDictionary[(int) Math.Floor(minScaleDenominator)];
            _configurationVm.EditorConfig.WebMapTileServiceConfig.MaxZoomLevel = WmtsCapabilitiesUtility.ScaleDenominatorToZoomLevelDictionary[(int) Math.Floor(maxScaleDenominator)];
            // The setting holds the layer's identifier (WebMapTileServiceConfig.LayerIdentifier).
            _configurationVm.WebMapTileServiceLayer = SelectedLayer.LayerType?.Identifier?.Value ?? selectedLayerTitle;
            _configurationVm.WebMapTileServiceLayerStyle = selectedLayerStyle;
            _configurationVm.WebMapTileServiceLayerTileMatrixSet = selectedLayerTileMatrixSet;
            _configurationVm.WebMapTileServiceLayerUrl = resourceUrlTemplate;

            // Runs only after every setting above has been written, so a successful close always
            // leaves a complete configuration.
            base.ExecuteOK();
        }
    }
}

/*
 * Dialog that lists a WMS server's layers from a parsed Capability, each paired with a projection
 * the application supports. On OK it writes the chosen layer's name, projection, center point and
 * bounding box into the WMS settings of the ConfigurationViewModel. The list is built once in the
 * constructor. It preselects the layer whose name matches the first comma-separated entry of the
 * current layer setting.
 */
using Caliburn.Micro;
using Common.Config;
using Common.Map;
using Common.ViewModels;
using IntersectionEditor.Wms;
using Map2x.MapServices;
using Map2x.MapServices.Wms;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace Map2x.ViewModels
{
    public class WmsViewModel : DialogViewModel
    {
        private Capability capability;

        public List<SummaryLayer> Layers { get; set; }
        public SummaryLayer SelectedLayer { get; set; }
        public MapServiceInfo WmsInfo { get; set; }

        private ConfigurationViewModel ConfigurationVm { get; set; }
        public WmsViewModel(IEventAggregator events, Capability capability, ConfigurationViewModel configurationViewModel) : base(events)
        {
            this.capability = capability;
            this.ConfigurationVm = configurationViewModel;

            HandleWmsInformation();
        }

        public override void ExecuteOK()
        {
            // A layer without a name cannot be applied and is treated the same as no selection.
            if (null != SelectedLayer && !string.IsNullOrEmpty(SelectedLayer.Name))
            {
                ConfigurationVm.WebMapServiceLayers = SelectedLayer.Name;
                ConfigurationVm.EditorConfig.WebMapServiceConfig.Projection = SelectedLayer.Projection;
                // Runs after the projection is assigned, because SetCenterPoint reads
                // config.Projection.
                SetCenterPoint(ConfigurationVm.EditorConfig.WebMapServiceConfig, this.capability);
            }
            else
            {
                // Clearing the layer leaves the previous projection, center point and bounding box
                // untouched.
                ConfigurationVm.WebMapServiceLayers = string.Empty;
            }
            base.ExecuteOK();
        }

        /// <summary>
        /// Tries three sources in turn. First the layer's box in the configured projection, then
        /// the capability-wide box for that projection. Last, each supported projection in order,
        /// taking the first box found and transforming it into the configured projection. If every
        /// attempt fails, the center ends at (0,0) with no bounding box.
        /// </summary>
        private void SetCenterPoint(WebMapServiceConfig config, Capability cap)
        {
            var boundingBox = cap.GetBoundingBox(config.Projection, config.WebMapServiceLayers);
            if (boundingBox == null)
            {
                boundingBox = cap.GetCsrBoundingBox(config.Projection);
                if (boundingBox == null)
                {
                    foreach (var projection in WmsProjectionHelper.SupportedProjections)
                    {
                        boundingBox = cap.GetCsrBoundingBox(projection);
                        if (boundingBox == null)
                        {
                            config.WmsCenterPoint = new Point(0, 0);
                            config.BoundingBox = null;
                        }
                        else
                        {
                            config.BoundingBox = boundingBox.Transform(config.Projection);
                            config.WmsCenterPoint = config.BoundingBox.GetCenterPoint();
                            break;
                        }
                    }
                }
                else
                {
                    config.WmsCenterPoint = boundingBox.GetCenterPoint();
                    config.BoundingBox = boundingBox;
                }
            }
            else
            {
                config.WmsCenterPoint = boundingBox.GetCenterPoint();
                config.BoundingBox = boundingBox;
            }
        }

        private void HandleWmsInformation()
        {
            List<Layer> layers = capability.GetLayers();
            // The first layer is treated as the root, so at least one layer is expected.
            Layer rootLayer = layers[0];
            List<string> supportedProjectionsInRootLayer = WmsProjectionHelper.SupportedProjections.Where(p => rootLayer.Projections.Contains(p)).ToList();
            // If supported projection in root layer does not exist, take supported projection from sublayer
            if (supportedProjectionsInRootLayer.Any())
            {
                // Each layer's own projections are merged with the root's supported ones before
                // one is picked, so sublayers inherit the root's projections. Every layer is kept.
                Layers = layers.Select(l => new SummaryLayer() { Name = l.Name, Title = l.Title, Projection = WmsProjectionHelper.GetSupportedProjection(supportedProjectionsInRootLayer.Concat(l.Projections).Distinct()) }).ToList();
            }
            else
            {
                // Layers for which no supported projection can be picked are dropped from the
                // list.
                Layers = layers.Select(l => new SummaryLayer() { Name = l.Name, Title = l.Title, Projection = WmsProjectionHelper.GetSupportedProjection(l.Projections) }).Where(sl => sl.Projection != null).ToList();
            }
            WmsInfo = capability.GetWmsInfo();

            // For example, a setting of roads,rivers selects the layer named roads. A null setting
            // makes the name null, and object.Equals then matches a layer whose Name is null.
            string nameOfSelectedLayer = ConfigurationVm.WebMapServiceLayers?.Split(',')[0];
            SelectedLayer = Layers.Find(l => object.Equals(l.Name, nameOfSelectedLayer));
        }
    }

    /// <summary>
    /// Row shown in the layer list: layer name, title and the projection chosen for it.
    /// </summary>
    public class SummaryLayer
    {
        public string Name { get; set; }
        public string Title { get; set; }
        public string Projection { get; set; }
    }
}

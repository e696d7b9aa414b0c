using System.IO;
using System.Linq;
using System.Windows;
using System.Xml.Linq;
using System.Xml.Serialization;
using BruTile.Wmts.Generated;
using Caliburn.Micro;
using Common.Map;
using Common.Utilities;
using Map2x.MapServices.Wms;
using Map2x.MapServices.Wmts;
using Map2x.ViewModels;
using Xunit;

namespace Map2x.Tests.Map2x
{
    /// <summary>
    /// Settings: choosing the WMS and the WMTS layer from a server's capabilities, through the layer
    /// dialogs' view models as their OK buttons call them.
    /// </summary>
    [Collection(ConfigurationCollection.Name)]
    public class MapServiceTests
    {
        internal const string WmsCapabilities =
            @"<WMS_Capabilities version='1.3.0' xmlns='http://www.opengis.net/wms' xmlns:xlink='http://www.w3.org/1999/xlink'>
                <Service><Name>WMS</Name><Title>Test map</Title><Abstract>For tests</Abstract></Service>
                <Capability>
                  <Request><GetMap><DCPType><HTTP><Get><OnlineResource xlink:href='http://127.0.0.1/wms?'/></Get></HTTP></DCPType></GetMap></Request>
                  <Layer><Title>Root</Title><CRS>EPSG:4326</CRS><CRS>EPSG:3857</CRS>
                    <Layer><Name>streets</Name><Title>Streets</Title><BoundingBox CRS='EPSG:3857' minx='1000' miny='2000' maxx='3000' maxy='6000'/></Layer>
                  </Layer>
                </Capability>
              </WMS_Capabilities>";

        internal const string WmtsCapabilities =
            @"<Capabilities version='1.0.0' xmlns='http://www.opengis.net/wmts/1.0' xmlns:ows='http://www.opengis.net/ows/1.1'>
                <ows:ServiceIdentification><ows:Title>Test tiles</ows:Title><ows:Abstract>For tests</ows:Abstract></ows:ServiceIdentification>
                <Contents>
                  <Layer><ows:Title>Roads</ows:Title><ows:Identifier>roads</ows:Identifier>
                    <Style><ows:Identifier>default</ows:Identifier></Style>
                    <TileMatrixSetLink><TileMatrixSet>WebMercator</TileMatrixSet></TileMatrixSetLink>
                    <TileMatrixSetLink><TileMatrixSet>UTM32</TileMatrixSet></TileMatrixSetLink>
                    <ResourceURL format='text/plain' resourceType='FeatureInfo' template='http://127.0.0.1/info/{TileMatrix}/{TileRow}/{TileCol}'/>
                    <ResourceURL format='image/png' resourceType='tile' template='http://127.0.0.1/wmts/{Style}/{TileMatrixSet}/{TileMatrix}/{TileRow}/{TileCol}.png'/>
                  </Layer>
                  <TileMatrixSet><ows:Identifier>WebMercator</ows:Identifier><ows:SupportedCRS>urn:ogc:def:crs:EPSG::3857</ows:SupportedCRS>
                    <TileMatrix><ows:Identifier>2</ows:Identifier><ScaleDenominator>139770566.0071794</ScaleDenominator></TileMatrix>
                    <TileMatrix><ows:Identifier>18</ows:Identifier><ScaleDenominator>2132.729583849784</ScaleDenominator></TileMatrix>
                  </TileMatrixSet>
                  <TileMatrixSet><ows:Identifier>UTM32</ows:Identifier><ows:SupportedCRS>urn:ogc:def:crs:EPSG::25832</ows:SupportedCRS></TileMatrixSet>
                </Contents>
              </Capabilities>";

        private readonly EventAggregator events = new EventAggregator();

        [Fact]
        public void WmsLayerSetsLayerProjectionAndCentre()
        {
            var capability = new Capability { XElement = XDocument.Parse(WmsCapabilities).Root };
            Assert.True(capability.AreCrsListSupported(WmsProjectionHelper.SupportedProjections));
            Assert.False(capability.AreCrsListSupported(new[] { "epsg:25832" }));
            var configuration = new ConfigurationViewModel(events);

            var wms = new WmsViewModel(events, capability, configuration);
            Assert.Equal("Test map", wms.WmsInfo.Title);
            Assert.Equal("For tests", wms.WmsInfo.Abstract);
            wms.SelectedLayer = wms.Layers.Single(l => l.Name == "streets");
            wms.ExecuteOK();

            Assert.Equal(DialogState.OK, wms.State);
            Assert.Equal("streets", configuration.WebMapServiceLayers);
            Assert.Equal("epsg:3857", configuration.EditorConfig.WebMapServiceConfig.Projection);
            Assert.Equal(new Point(2000, 4000), configuration.EditorConfig.WebMapServiceConfig.WmsCenterPoint);
        }

        [Fact]
        public void WmtsLayerSetsTileUrlAndZoomLevels()
        {
            Capabilities capabilities;
            using (var reader = new StringReader(WmtsCapabilities))
            {
                capabilities = (Capabilities)new XmlSerializer(typeof(Capabilities)).Deserialize(reader);
            }
            var configuration = new ConfigurationViewModel(events);

            var wmts = new WmtsLayerSelectionViewModel(events, capabilities, configuration);
            Assert.Equal("Test tiles", wmts.MapServiceInfo.Title);
            Assert.Equal(new[] { "WebMercator", "UTM32" }, wmts.AvailableLayers.Select(l => l.TileMatrixSet));
            Assert.All(wmts.AvailableLayers, l => Assert.Equal(("Roads", "default"), (l.Title, l.Style)));
            Assert.False(WmtsCapabilitiesValidator.IsValidSupportedCrs("urn:ogc:def:crs:EPSG::25832"));
            wmts.SelectedLayer = wmts.AvailableLayers[0];
            wmts.ExecuteOK();

            Assert.Equal(DialogState.OK, wmts.State);
            Assert.Equal("http://127.0.0.1/wmts/default/WebMercator/{TileMatrix}/{TileRow}/{TileCol}.png", configuration.WebMapTileServiceLayerUrl);
            Assert.Equal("WebMercator", configuration.WebMapTileServiceLayerTileMatrixSet);
            Assert.Equal(2, configuration.EditorConfig.WebMapTileServiceConfig.MinZoomLevel);
            Assert.Equal(18, configuration.EditorConfig.WebMapTileServiceConfig.MaxZoomLevel);
        }
    }
}

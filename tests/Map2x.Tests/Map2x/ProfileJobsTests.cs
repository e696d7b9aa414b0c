/*
 * Runs the jobs that touch Map2X.config (open, save, the recent-projects dialog and the settings)
 * inside InUserProfile, so the config file and the configuration singleton belong to a temporary
 * user folder under root. Each lambda captures nothing and gets the folder, and for the settings
 * test the capabilities server's URL, as arguments. OpenCrossing writes the J2735Model project to
 * disk and reads it back the way the project manager does. Recorder<T> collects published events.
 * CapabilitiesServer answers the WMS and WMTS capability requests over local HTTP. An assertion
 * that fails inside the domain comes back as text and fails the test here.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Windows;
using System.Xml.Linq;
using Caliburn.Micro;
using Common.Attributes;
using Common.Config;
using J2735;
using J2735.Models;
using J2735.Utilities;
using Map2x.EventMessages;
using Map2x.ViewModels;
using Xunit;
using static Map2x.Tests.J2735.J2735Model;
using static Map2x.Tests.Map2x.JobHelpers;

namespace Map2x.Tests.Map2x
{
    /// <summary>
    /// The jobs that write or read Map2X.config, each in a domain whose user folder is a temporary
    /// one (see <see cref="JobHelpers.InUserProfile"/>).
    /// </summary>
    [Collection(ConfigurationCollection.Name)]
    public class ProfileJobsTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test gets its own root, holding both
        /// the project folder and the user folder; Dispose removes all of it.
        /// </summary>
        private readonly string root = NewFolder();

        public void Dispose()
        {
            Directory.Delete(root, true);
        }

        /// <summary>
        /// Open (OpenProjectEventMessage with the project file, as the dialog, the command line and
        /// the recent projects give it): the project manager resets the project, derives the folder
        /// from the file and reads it; the read project is saved again at once.
        /// </summary>
        [Fact]
        public void OpenReadsTheProjectWithItsMessagesAndTopologies()
        {
            // The folder handed in is root: the project is written to its Project subfolder and
            // the configuration to its user subfolder.
            InUserProfile(root, (folder, _) =>
            {
                var project = OpenCrossing(folder, new EventAggregator());

                Assert.Equal("Crossing", project.ProjectName);
                // Location is derived from the project file, so it has to match the folder the
                // project was written to.
                Assert.Equal(Path.Combine(folder, "Project"), project.Location);
                var message = Assert.Single(project.MessageViewModels);
                Assert.Equal("North", message.Name);
                Assert.Equal(17, Assert.Single(message.TopologyViewModels).Id);
                Assert.True(project.EditingEnabled);
                // Reading is followed at once by a save, which leaves the status SAVED and writes
                // Map2X.config to the path that ConfigConstants takes from the domain's user
                // folder.
                Assert.Equal(ProjectStatusEnum.SAVED, project.ProjectStatus);
                Assert.True(File.Exists(ConfigConstants.CONFIG_PATH));
            });
        }

        /// <summary>
        /// Save (SaveProjectEventMessage): the checked project is written, and its region and
        /// country code become the defaults of the next new project in Map2X.config.
        /// </summary>
        [Fact]
        public void SaveWritesTheProjectAndTheDefaultsForTheNextOne()
        {
            InUserProfile(root, (folder, _) =>
            {
                // The project must share this aggregator, or the SaveProjectEventMessage published
                // below would never reach it.
                var events = new EventAggregator();
                var project = OpenCrossing(folder, events);
                project.City = "Graz";
                project.Region = 7;
                project.CountryCode = "AT";

                // The assertions run straight after publishing, so the save has to be complete by
                // the time this call returns.
                events.PublishOnUIThread(new SaveProjectEventMessage());

                // The project file is XML with City as a direct child of the root element.
                Assert.Equal("Graz", XDocument.Parse(File.ReadAllText(project.ProjectFile)).Root.Element("City").Value);
                var config = XDocument.Parse(File.ReadAllText(ConfigConstants.CONFIG_PATH));
                // The region is stored as text, and Descendants finds both defaults wherever they
                // sit in the config.
                Assert.Equal("7", config.Descendants("DefaultRegion").Single().Value);
                Assert.Equal("AT", config.Descendants("DefaultCountryCode").Single().Value);
            });
        }

        /// <summary>
        /// The recent-projects dialog lists the configuration's recent projects and opens the chosen
        /// one, or the first when the user confirms without choosing.
        /// </summary>
        [Fact]
        public void RecentProjectsDialogOpensTheChosenProject()
        {
            InUserProfile(root, (folder, _) =>
            {
                // Replaces the list that the domain's fresh configuration starts with, so the
                // dialog sees exactly these two entries.
                ConfigurationSet.GetInstance().GeneralConfig.RecentProjectLocations = new List<RecentProjectLocation>
                {
                    new RecentProjectLocation(@"C:\maps\A.m2x"), new RecentProjectLocation(@"C:\maps\B.m2x")
                };
                var events = new EventAggregator();
                var opened = new List<string>();
                // Collects the location of each OpenProjectEventMessage the dialog publishes, in
                // order.
                var recorder = new Recorder<OpenProjectEventMessage>(message => opened.Add(message.location));
                events.Subscribe(recorder);
                var dialog = new RecentProjectViewModel(events);

                // Entries are numbered from 1 and show only the file name.
                Assert.Equal(new[] { "1 A.m2x", "2 B.m2x" }, dialog.RecentProjects.Select(p => p.Index + " " + p.ProjectName));
                // The first OK has no selection and opens the first entry. The second OK, made
                // after choosing B, opens B. That gives the two locations in the order expected
                // below.
                dialog.ExecuteOK();
                dialog.SelectedProject = dialog.RecentProjects[1];
                dialog.ExecuteOK();

                Assert.Equal(new[] { @"C:\maps\A.m2x", @"C:\maps\B.m2x" }, opened);
            });
        }

        /// <summary>
        /// Settings, from the toolbar: the language, and the WMS layer (with its projection and
        /// centre) and the WMTS layer (with its tile URL and zoom levels) chosen from the
        /// capabilities of the servers named in the settings, go into the configuration that OK
        /// writes to Map2X.config. (OK and Cancel themselves clear the clipboard, which is WPF, so
        /// they do not run here.)
        /// </summary>
        [Fact]
        public void SettingsChooseTheLanguageAndTheLayersFromTheServers()
        {
            // The server runs in this domain. Its URL reaches the job as the argument, because the
            // lambda may capture nothing. It is disposed only after InUserProfile has unloaded the
            // domain.
            using (var server = new CapabilitiesServer())
            {
                InUserProfile(root, (folder, url) =>
                {
                    var config = ConfigurationSet.GetInstance();
                    // Both capability addresses point at the local server. It returns the WMS
                    // document for the "/wms" path and the WMTS document for any other path.
                    config.EditorConfig.WebMapServiceConfig.WebMapServiceCapabilities = url + "wms";
                    config.EditorConfig.WebMapTileServiceConfig.CapabilitiesUrl = url + "wmts";
                    var events = new EventAggregator();
                    // The settings dialog is answered by choosing German and opening both layer
                    // choosers. Those are shown through the same window manager and answered by
                    // the branches below, each choosing a layer and confirming with OK.
                    var windowManager = new DialogAnswers(dialog =>
                    {
                        if (dialog is SettingViewModel settings)
                        {
                            settings.ConfigurationVM.CurrentLanguage = LanguageType.German;
                            settings.SelectWmsLayerCommand.Execute(null);
                            settings.SelectWmtsLayerCommand.Execute(null);
                        }
                        else if (dialog is WmsViewModel wms)
                        {
                            // Only "streets" has a name in these capabilities; the root layer has
                            // only a title.
                            wms.SelectedLayer = wms.Layers.Single(l => l.Name == "streets");
                            wms.ExecuteOK();
                        }
                        else if (dialog is WmtsLayerSelectionViewModel wmts)
                        {
                            // The "roads" layer is offered once per tile matrix set. The
                            // WebMercator one is picked, and its matrices 2 and 18 give the zoom
                            // range checked below.
                            wmts.SelectedLayer = wmts.AvailableLayers.Single(l => l.TileMatrixSet == "WebMercator");
                            wmts.ExecuteOK();
                        }
                    });
                    var settingVM = new SettingViewModel(events, windowManager);
                    // As MEF fills it.
                    typeof(SettingViewModel).GetProperty(nameof(SettingViewModel.ConfigurationVM)).SetValue(settingVM, new ConfigurationViewModel(events));
                    // The project holds the answering window manager and the settings view model,
                    // while the toolbar command is given only the aggregator.
                    var project = NewProject(events, Path.Combine(folder, "Project"), windowManager);
                    project.SettingVM = settingVM;

                    // The settings dialog shows the two layer dialogs in turn, so three windows
                    // are recorded in all.
                    new ProjectToolBarViewModel(events).SettingsCommand.Execute(null);

                    Assert.Equal(3, windowManager.Shown.Count);
                    // German is stored as the culture name "de-DE".
                    Assert.Equal("de-DE", config.GeneralConfig.Language);
                    var wmsConfig = config.EditorConfig.WebMapServiceConfig;
                    // The URL comes from the GetMap OnlineResource, not from the capabilities
                    // address. The projection is the layer's bounding-box CRS, in lower case.
                    Assert.Equal(("http://127.0.0.1/wms?", "streets", "epsg:3857"), (wmsConfig.WebMapServiceUrl, wmsConfig.WebMapServiceLayers, wmsConfig.Projection));
                    // The centre is the middle of the streets bounding box: ((1000 + 3000) / 2,
                    // (2000 + 6000) / 2) = (2000, 4000).
                    Assert.Equal(new Point(2000, 4000), wmsConfig.WmsCenterPoint);
                    var wmtsConfig = config.EditorConfig.WebMapTileServiceConfig;
                    Assert.Equal(("roads", "WebMercator", 2, 18), (wmtsConfig.LayerIdentifier, wmtsConfig.LayerTileMatrixSet, wmtsConfig.MinZoomLevel, wmtsConfig.MaxZoomLevel));
                    // The tile ResourceURL is used, not the FeatureInfo one. {Style} and
                    // {TileMatrixSet} are filled with "default" and "WebMercator", while the
                    // matrix, row and column placeholders are left for the map to fill.
                    Assert.Equal("http://127.0.0.1/wmts/default/WebMercator/{TileMatrix}/{TileRow}/{TileCol}.png", wmtsConfig.LayerUrl);
                }, server.Url);
            }
        }

        /// <summary>
        /// What the project manager does on Open: reset, file, folder from the file, read.
        /// </summary>
        private static ProjectViewModel OpenCrossing(string folder, EventAggregator events)
        {
            // Writes the J2735Model project "Crossing" into the Project subfolder.
            var written = CreateProject(Path.Combine(folder, "Project"));
            // With its maximum speed the project has no issue, so the save after reading it shows
            // no message box.
            var intersection = (IntersectionGeometry)written.MessageModels[0].Topologies[0];
            // Starts the speed limit list empty; the next line adds the vehicle maximum speed to
            // it.
            intersection.SpeedLimits = new SpeedLimitList { RegulatorySpeedLimit = new RegulatorySpeedLimit[0] };
            intersection.AddChild(J2735Factory.CreateRegulatorySpeedLimit(700, new SpeedLimitType { ItemElementName = SpeedLimitTypeName.vehicleMaxSpeed }));
            written.Write();
            var project = NewProject(events, folder);
            // The reset comes first, as in the project manager, so nothing of the new project "P"
            // remains when the file is set.
            project.Reset();
            project.ProjectFile = written.ProjectFile;
            // The folder is taken from the file, not from the location given to NewProject.
            project.Location = ProjectPathUtility.CreateProjectLocationPathFromProjectFile(project.ProjectFile);
            // Read reports whether reading succeeded. A false here fails inside the domain and
            // comes back as text.
            Assert.True(project.Read());
            return project;
        }

        /// <summary>
        /// Handles only messages of type T and passes each one to the given action.
        /// </summary>
        private class Recorder<T> : IHandle<T>
        {
            private readonly Action<T> record;

            public Recorder(Action<T> record)
            {
                this.record = record;
            }

            public void Handle(T message)
            {
                record(message);
            }
        }

        /// <summary>
        /// Serves the WMS ("/wms") and WMTS ("/wmts") capabilities below on a free port of 127.0.0.1.
        /// </summary>
        private class CapabilitiesServer : IDisposable
        {
            private const string WmsCapabilities =
                @"<WMS_Capabilities version='1.3.0' xmlns='http://www.opengis.net/wms' xmlns:xlink='http://www.w3.org/1999/xlink'>
                    <Service><Name>WMS</Name><Title>Test map</Title><Abstract>For tests</Abstract></Service>
                    <Capability>
                      <Request><GetMap><DCPType><HTTP><Get><OnlineResource xlink:href='http://127.0.0.1/wms?'/></Get></HTTP></DCPType></GetMap></Request>
                      <Layer><Title>Root</Title><CRS>EPSG:4326</CRS><CRS>EPSG:3857</CRS>
                        <Layer><Name>streets</Name><Title>Streets</Title><BoundingBox CRS='EPSG:3857' minx='1000' miny='2000' maxx='3000' maxy='6000'/></Layer>
                      </Layer>
                    </Capability>
                  </WMS_Capabilities>";

            private const string WmtsCapabilities =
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

            private readonly HttpListener listener = new HttpListener();

            public CapabilitiesServer()
            {
                // Binding to port 0 lets the system choose a free port. The port is read and
                // released, so that HttpListener can claim it under the prefix below.
                var port = new TcpListener(IPAddress.Loopback, 0);
                port.Start();
                Url = $"http://127.0.0.1:{((IPEndPoint)port.LocalEndpoint).Port}/";
                port.Stop();
                listener.Prefixes.Add(Url);
                listener.Start();
                // A background thread does not keep the test process alive if serving never ends.
                new Thread(Serve) { IsBackground = true }.Start();
            }

            public string Url { get; }

            private void Serve()
            {
                // Each request gets one whole capabilities document, and its response is closed
                // before the next request is awaited.
                while (listener.IsListening)
                {
                    try
                    {
                        var context = listener.GetContext();
                        var body = Encoding.UTF8.GetBytes(context.Request.Url.AbsolutePath == "/wms" ? WmsCapabilities : WmtsCapabilities);
                        context.Response.ContentType = "text/xml";
                        context.Response.OutputStream.Write(body, 0, body.Length);
                        context.Response.Close();
                    }
                    catch (Exception)
                    {
                        // Once Dispose closes the listener, GetContext throws and serving ends;
                        // any other failure ends it too.
                        return;
                    }
                }
            }

            public void Dispose()
            {
                // Closing stops the listening, which ends the loop in Serve.
                listener.Close();
            }
        }
    }
}

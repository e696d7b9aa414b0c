using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using Caliburn.Micro;
using Common.Attributes;
using Common.Config;
using Common.Ini;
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
    /// The jobs that write Map2X.config or read the licence, each in a domain whose user folder is
    /// a temporary one (see <see cref="JobHelpers.InUserProfile"/>).
    /// </summary>
    [Collection(ConfigurationCollection.Name)]
    public class ProfileJobsTests : IDisposable
    {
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
            InUserProfile(root, (folder, _) =>
            {
                var project = OpenCrossing(folder, new EventAggregator());

                Assert.Equal("Crossing", project.ProjectName);
                Assert.Equal(Path.Combine(folder, "Project"), project.Location);
                var message = Assert.Single(project.MessageViewModels);
                Assert.Equal("North", message.Name);
                Assert.Equal(17, Assert.Single(message.TopologyViewModels).Id);
                Assert.True(project.EditingEnabled);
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
                var events = new EventAggregator();
                var project = OpenCrossing(folder, events);
                project.City = "Graz";
                project.Region = 7;
                project.CountryCode = "AT";

                events.PublishOnUIThread(new SaveProjectEventMessage());

                Assert.Equal("Graz", XDocument.Parse(File.ReadAllText(project.ProjectFile)).Root.Element("City").Value);
                var config = XDocument.Parse(File.ReadAllText(ConfigConstants.CONFIG_PATH));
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
                ConfigurationSet.GetInstance().GeneralConfig.RecentProjectLocations = new List<RecentProjectLocation>
                {
                    new RecentProjectLocation(@"C:\maps\A.m2x"), new RecentProjectLocation(@"C:\maps\B.m2x")
                };
                var events = new EventAggregator();
                var opened = new List<string>();
                var recorder = new Recorder<OpenProjectEventMessage>(message => opened.Add(message.location));
                events.Subscribe(recorder);
                var dialog = new RecentProjectViewModel(events);

                Assert.Equal(new[] { "1 A.m2x", "2 B.m2x" }, dialog.RecentProjects.Select(p => p.Index + " " + p.ProjectName));
                dialog.ExecuteOK();
                dialog.SelectedProject = dialog.RecentProjects[1];
                dialog.ExecuteOK();

                Assert.Equal(new[] { @"C:\maps\A.m2x", @"C:\maps\B.m2x" }, opened);
            });
        }

        /// <summary>
        /// Settings, from the toolbar: the language, and the WMS and WMTS layers chosen from the
        /// capabilities of the servers named in the settings, go into the configuration that OK
        /// writes to Map2X.config. (OK and Cancel themselves clear the clipboard, which is WPF, so
        /// they do not run here.)
        /// </summary>
        [Fact]
        public void SettingsChooseTheLanguageAndTheLayersFromTheServers()
        {
            using (var server = new CapabilitiesServer())
            {
                InUserProfile(root, (folder, url) =>
                {
                    var config = ConfigurationSet.GetInstance();
                    config.EditorConfig.WebMapServiceConfig.WebMapServiceCapabilities = url + "wms";
                    config.EditorConfig.WebMapTileServiceConfig.CapabilitiesUrl = url + "wmts";
                    var events = new EventAggregator();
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
                            wms.SelectedLayer = wms.Layers.Single(l => l.Name == "streets");
                            wms.ExecuteOK();
                        }
                        else if (dialog is WmtsLayerSelectionViewModel wmts)
                        {
                            wmts.SelectedLayer = wmts.AvailableLayers.Single(l => l.TileMatrixSet == "WebMercator");
                            wmts.ExecuteOK();
                        }
                    });
                    var settingVM = new SettingViewModel(events, windowManager);
                    // As MEF fills it.
                    typeof(SettingViewModel).GetProperty(nameof(SettingViewModel.ConfigurationVM)).SetValue(settingVM, new ConfigurationViewModel(events));
                    var project = NewProject(events, Path.Combine(folder, "Project"), windowManager);
                    project.SettingVM = settingVM;

                    new ProjectToolBarViewModel(events).SettingsCommand.Execute(null);

                    Assert.Equal(3, windowManager.Shown.Count);
                    Assert.Equal("de-DE", config.GeneralConfig.Language);
                    var wmsConfig = config.EditorConfig.WebMapServiceConfig;
                    Assert.Equal(("http://127.0.0.1/wms?", "streets", "epsg:3857"), (wmsConfig.WebMapServiceUrl, wmsConfig.WebMapServiceLayers, wmsConfig.Projection));
                    var wmtsConfig = config.EditorConfig.WebMapTileServiceConfig;
                    Assert.Equal("roads", wmtsConfig.LayerIdentifier);
                    Assert.Equal("http://127.0.0.1/wmts/default/WebMercator/{TileMatrix}/{TileRow}/{TileCol}.png", wmtsConfig.LayerUrl);
                }, server.Url);
            }
        }

        /// <summary>
        /// Import licence: a licence that is refused for its date says when it expired (the
        /// project manager shows LicenseManager.GetMessage of VerifyLicense's code). No valid key is
        /// made here, so the file is refused in any case.
        /// </summary>
        [Fact]
        public void ExpiredLicenceIsReportedWithItsDate()
        {
            InUserProfile(root, (folder, _) =>
            {
                var path = Path.Combine(folder, "license.ini");
                File.WriteAllLines(path, new[]
                {
                    "[Version]", "Facility=Test facility", "ExpirationDate=2020-01-31",
                    "[Features]", "map2x.basic.client=a,b,c,2020-01-31,1.3", "[License]", "Key=0123456789abcdef"
                });

                Assert.False(LicenseManager.VerifyLicense(path, out LicenseStatusCode code));

                Assert.Equal("License is expired on 2020-01-31. Please contact the vendor for update license.", LicenseManager.GetMessage(LicenseStatusCode.EXPIRED));
            });
        }

        /// <summary>
        /// What the project manager does on Open: reset, file, folder from the file, read.
        /// </summary>
        private static ProjectViewModel OpenCrossing(string folder, EventAggregator events)
        {
            var written = CreateProject(Path.Combine(folder, "Project"));
            // With its maximum speed the project has no issue, so the save after reading it shows
            // no message box.
            var intersection = (IntersectionGeometry)written.MessageModels[0].Topologies[0];
            intersection.SpeedLimits = new SpeedLimitList { RegulatorySpeedLimit = new RegulatorySpeedLimit[0] };
            intersection.AddChild(J2735Factory.CreateRegulatorySpeedLimit(700, new SpeedLimitType { ItemElementName = SpeedLimitTypeName.vehicleMaxSpeed }));
            written.Write();
            var project = NewProject(events, folder);
            project.Reset();
            project.ProjectFile = written.ProjectFile;
            project.Location = ProjectPathUtility.CreateProjectLocationPathFromProjectFile(project.ProjectFile);
            Assert.True(project.Read());
            return project;
        }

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
        /// Serves the WMS ("/wms") and WMTS ("/wmts") capabilities of MapServiceTests on a free
        /// port of 127.0.0.1.
        /// </summary>
        private class CapabilitiesServer : IDisposable
        {
            private readonly HttpListener listener = new HttpListener();

            public CapabilitiesServer()
            {
                var port = new TcpListener(IPAddress.Loopback, 0);
                port.Start();
                Url = $"http://127.0.0.1:{((IPEndPoint)port.LocalEndpoint).Port}/";
                port.Stop();
                listener.Prefixes.Add(Url);
                listener.Start();
                new Thread(Serve) { IsBackground = true }.Start();
            }

            public string Url { get; }

            private void Serve()
            {
                while (listener.IsListening)
                {
                    try
                    {
                        var context = listener.GetContext();
                        var body = Encoding.UTF8.GetBytes(context.Request.Url.AbsolutePath == "/wms" ? MapServiceTests.WmsCapabilities : MapServiceTests.WmtsCapabilities);
                        context.Response.ContentType = "text/xml";
                        context.Response.OutputStream.Write(body, 0, body.Length);
                        context.Response.Close();
                    }
                    catch (Exception)
                    {
                        return;
                    }
                }
            }

            public void Dispose()
            {
                listener.Close();
            }
        }
    }
}

using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Caliburn.Micro;
using Common.EventMessages;
using Common.ViewModels;
using J2735.Utilities;
using Map2x.EventMessages;
using Map2x.ViewModels;
using Xunit;
using static Map2x.Tests.Map2x.JobHelpers;

namespace Map2x.Tests.Map2x
{
    /// <summary>
    /// The project's jobs that write no configuration, run as the toolbar commands and the
    /// project manager run them: by the messages the commands publish and the calls the
    /// project manager's handlers make. The project comes in as the MAPEM import brings it.
    /// </summary>
    [Collection(ConfigurationCollection.Name)]
    public class ProjectJobsTests : IDisposable
    {
        private readonly string root = NewFolder();
        private readonly string location;
        private readonly EventAggregator events = new EventAggregator();
        private readonly InfoListViewModel infoList;
        private readonly ProjectViewModel project;

        public ProjectJobsTests()
        {
            location = Directory.CreateDirectory(Path.Combine(root, "Project")).FullName;
            infoList = new InfoListViewModel(events);
            project = NewProject(events, location);
        }

        public void Dispose()
        {
            Directory.Delete(root, true);
        }

        /// <summary>
        /// Import XER: each chosen file becomes a message with its topologies (ImportXerEventMessage's
        /// handler calls ImportMessageFromFile per file).
        /// </summary>
        [Fact]
        public void ImportAddsTheMapemAsAMessageWithItsTopologies()
        {
            project.ImportMessageFromFile(WriteMapem(root));

            var message = Assert.Single(project.MessageViewModels);
            Assert.Equal("North", message.Name);
            var topology = Assert.Single(message.TopologyViewModels);
            Assert.Equal(17, topology.Id);
            Assert.Equal(Path.Combine(location, "Intersection_3_17.int.xml"), topology.FilePath);
            Assert.Same(message.GetMessageModel(), Assert.Single(project.ProjectModel.MessageModels));
            Assert.Contains(infoList.Infos, info => info.Message == "Map file is imported.");
        }

        /// <summary>
        /// Check (CheckProjectEventMessage): every issue of the project reaches the info list before
        /// the closing message box.
        /// </summary>
        [Fact]
        public void CheckPostsTheProjectsIssuesToTheInfoList()
        {
            project.ImportMessageFromFile(WriteMapem(root));
            project.MessageViewModels[0].TopologyViewModels[0].Topology.LaneSet.BackArray[0].IngressApproach = 0;

            Assert.True(UpToMessageBox(() => events.PublishOnUIThread(new CheckProjectEventMessage())));

            Assert.Equal(2, infoList.Infos.Count);
            Assert.Contains(infoList.Infos, info => info.InfoType == InfoTypeEnum.SPEED_LIMIT_MISSING);
            Assert.All(infoList.Infos, info => Assert.Equal(InfoLevelEnum.WARNING, info.Level));
            Assert.Contains("GenericLane (ID=1)", infoList.Infos.Single(info => info.InfoType == InfoTypeEnum.INGRESS_MISSING).Path);
        }

        /// <summary>
        /// Export dialog: its first export goes to the loaded project's Export folder and writes the
        /// MessageFrame and MAPEM XER of the ticked message (here with the warning every imported
        /// message has, and a road segment added in the explorer), a KML per topology and the
        /// overview.
        /// </summary>
        [Fact]
        public void ExportDialogWritesTheTickedFormatsIntoTheProjectsExportFolder()
        {
            project.ImportMessageFromFile(WriteMapem(root));
            var message = project.MessageViewModels[0];
            new MessageExplorerViewModel(events) { ProjectVM = project, SelectedMessage = message }.AddRoadSegmentCommand.Execute(null);
            var export = new ExportViewModel(events) { ProjectVM = project, AsKMLOverview = true };
            events.PublishOnUIThread(new ProjectLoadedEventMessage(project.ProjectFile));
            message.ExportingMessageFrame = true;
            message.ExportingMAPEM = true;

            Assert.True(UpToMessageBox(() => export.ExportCommand.Execute(null)));

            var folder = export.Location;
            Assert.Equal(location + @"\Export", folder);
            Assert.Equal("MessageFrame", Load(Path.Combine(folder, "North.msgfr.xer")).Root.Name.LocalName);
            var map = Load(Path.Combine(folder, "North.mapem.xer")).Root.Element("map");
            Assert.Equal(new[] { "17", "18" }, map.Descendants("id").Elements("id").Select(id => id.Value));
            Assert.All(message.TopologyViewModels, topology => Assert.True(File.Exists(Path.Combine(folder, topology.Name + ".kml"))));
            Assert.True(File.Exists(Path.Combine(folder, "P_" + global::Common.Properties.Resources.Overview + ".kml")));
        }

        /// <summary>
        /// A polyline export writes at most four trajectories per lane, as the message allows, and
        /// the lane keeps all of them for the next save.
        /// </summary>
        [Fact]
        public void ExportAsPolylineKeepsEveryTrajectoryOfTheLane()
        {
            project.ImportMessageFromFile(WriteMapem(root, extraConnections: 4));
            var message = project.MessageViewModels[0];
            message.ExportingMAPEM = true;
            var lane = message.TopologyViewModels[0].Topology.LaneSet.BackArray[0];
            Assert.Equal(5, lane.regional.SEQUENCE.Length);
            var output = Path.Combine(root, "out");

            Assert.True(project.ExportMessage(message, output, exportAsPolyline: true));

            var exported = Load(Path.Combine(output, "North.mapem.xer")).Descendants("GenericLane").First();
            Assert.Equal(4, exported.Element("regional").Elements("SEQUENCE").Count());
            Assert.Equal(5, lane.regional.SEQUENCE.Length);
        }

        /// <summary>
        /// About (toolbar, or at start without a licence): the dialog's import button asks the
        /// project manager to import a licence.
        /// </summary>
        [Fact]
        public void AboutDialogAsksForTheLicenceImport()
        {
            // The project of this class has no window manager; this one answers the dialog.
            var aboutEvents = new EventAggregator();
            var windowManager = new DialogAnswers(dialog => ((AboutViewModel)dialog).ImportLicenseCommand.Execute(null));
            var aboutProject = NewProject(aboutEvents, location, windowManager);
            aboutProject.AboutVM = new AboutViewModel(aboutEvents);
            var imports = new ImportRecorder();
            aboutEvents.Subscribe(imports);

            new ProjectToolBarViewModel(aboutEvents).AboutCommand.Execute(null);

            Assert.IsType<AboutViewModel>(Assert.Single(windowManager.Shown));
            Assert.Equal(1, imports.Count);
        }

        /// <summary>
        /// Topology editor: when the editor closes, the project reads the topology file it wrote
        /// back in (IntersectionEditorCloseEventMessage's handler calls ReloadTopology).
        /// </summary>
        [Fact]
        public void ClosingTheEditorReloadsItsTopologyFile()
        {
            project.ImportMessageFromFile(WriteMapem(root));
            project.Write();
            var topologyVM = project.MessageViewModels[0].TopologyViewModels[0];
            var edited = ProjectIOUtility.ReadTopologyFile(topologyVM.FilePath);
            edited.Name = "Edited";
            edited.Write(location);

            project.ReloadTopology(Path.GetFileName(topologyVM.FilePath));

            Assert.Equal("Edited", topologyVM.Name);
            Assert.Same(topologyVM.Topology, project.ProjectModel.MessageModels[0].Topologies[0]);
        }

        private class ImportRecorder : IHandle<ImportLicenseEventMessage>
        {
            public int Count { get; private set; }

            public void Handle(ImportLicenseEventMessage message)
            {
                Count++;
            }
        }

        private static XDocument Load(string path)
        {
            // Read as a file: XDocument.Load takes a path as a URI, and '\' is no separator here.
            return XDocument.Parse(File.ReadAllText(path));
        }
    }
}

using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.IO;
using System.Linq;
using System.Windows.Input;
using APIMapControl;
using Caliburn.Micro;
using IntersectionEditor.EventMessages;
using IntersectionEditor.Models;
using IntersectionEditor.ViewModels;
using IntersectionEditor.ViewModels.Data;
using J2735;
using Newtonsoft.Json;
using Xunit;

namespace Map2x.Tests.IntersectionEditor
{
    /// <summary>
    /// The editor's jobs called as its views call them (toolbar and browser commands, dialog
    /// buttons, the property grid's edit button, handlers), as far as they run without WPF. The
    /// editor window, the map and the drawing (behaviors, figures, graphics) need WPF; where a
    /// job goes through them, the test stops at the last step that runs here.
    /// </summary>
    public class EditorViewJobsTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "editor-" + Guid.NewGuid().ToString("N"));
        private readonly EventAggregator events = new EventAggregator();
        private readonly Recorder recorder = new Recorder();

        public EditorViewJobsTests()
        {
            Directory.CreateDirectory(folder);
            events.Subscribe(recorder);
        }

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        /// <summary>
        /// A tool of the lane toolbar switches the drawing tool and stays checked. The
        /// editor shows the lane toolbar when the lane type is selected
        /// (ToolBarViewModel.Handle(ObjectTypeSelectionEventMessage)); Mono cannot read that
        /// message's type, which goes through the type list's WPF brush, so the test shows it.
        /// </summary>
        [Fact]
        public void LaneToolbarSwitchesToTheIngressLaneDrawer()
        {
            var laneToolBar = new LaneToolBarViewModel(events);
            var toolBar = new ToolBarViewModel(events, new RefPointToolBarViewModel(events), laneToolBar,
                new ConnectionToolBarViewModel(events), new LocationPlanToolBarViewModel(events), new ApproachToolBarViewModel(events));
            toolBar.SelectedToolBarVM = laneToolBar;
            var items = laneToolBar.ToolbarItemVMList.ToList();

            items[1].Command.Execute(null);

            Assert.Equal(BehaviorType.IngressLaneDrawer, recorder.Messages.OfType<BehaviorChangeEventMessage>().Single().Behavior);
            Assert.Equal(new[] { false, true, false }, items.Select(item => item.IsChecked));
        }

        /// <summary>
        /// The connection browser's Add with a remote lane chosen in the dialog. The lane's
        /// add delegate comes from its LaneGraphic (WPF), which ends by adding the connection to
        /// the lane's view model; the test hands it on the same way.
        /// </summary>
        [Fact]
        public void ConnectionBrowserAddsARemoteConnection()
        {
            var topologyVM = CreateTopologyViewModel();
            var sourceLane = topologyVM.LaneVMs[0];
            sourceLane.AddChildDelegate = (child, index) => sourceLane.AddChild(child, index);
            var dialogs = new DialogUser(dialog =>
            {
                var create = (CreateConnectionViewModel)dialog;
                create.SelectedSrcLaneVM = create.IngressLaneEntries[0];
                create.CreatingRemoteConnection = true;
                create.RemoteIntersectionID = 12;
                create.RemoteLaneID = 3;
                // What the OK button runs (its guard reads the view's editors, which need WPF).
                create.ExecuteOK();
            });
            var browser = CreateContainer(dialogs, typeof(ConnectionBrowserViewModel), typeof(CreateConnectionViewModel))
                .GetExportedValue<ConnectionBrowserViewModel>();
            browser.TopologyVM = topologyVM;

            browser.AddCommand.Execute(null);

            var connection = Assert.Single(sourceLane.ConnectionVMs);
            Assert.True(connection.IsRemoteConnection);
            Assert.Equal((ushort)12, connection.RemoteIntersectionID);
            Assert.Equal(3, connection.ConnectingLane);
            Assert.Same(connection.DataModel, ((GenericLane)sourceLane.DataModel).connectsTo.BackArray.Single());
        }

        /// <summary>
        /// The street search answer (hidden server; OpenStreetMapService reads it with
        /// JsonConvert) gives each place the OSMData.OSMClass of its "class", by which the search
        /// keeps the streets; a class that OSMClass does not name leaves none and does not fail the
        /// whole answer.
        /// </summary>
        [Fact]
        public void StreetSearchAnswerGivesEachPlaceItsClass()
        {
            const string answer = @"[
  { ""place_id"": 1, ""lat"": ""50.7753"", ""lon"": ""6.0839"", ""display_name"": ""Aachen"", ""class"": ""place"" },
  { ""place_id"": 3, ""lat"": ""50.7700"", ""lon"": ""6.0800"", ""display_name"": ""Aachen"", ""class"": ""boundary"" },
  { ""place_id"": 2, ""lat"": ""50.7781"", ""lon"": ""6.0944"", ""display_name"": ""Pontstraße, Aachen"", ""class"": ""highway"" } ]";

            var places = JsonConvert.DeserializeObject<List<OSMData>>(answer);

            Assert.Equal(new OSMData.OSMClass?[] { OSMData.OSMClass.place, null, OSMData.OSMClass.highway }, places.Select(p => p.OSMDataClass));
        }

        /// <summary>
        /// The map chosen in the search bar is sent to the map, and a failed WMS set-up
        /// turns the choice back; Ctrl+H and the ruler button of the toolbar.
        /// </summary>
        [Fact]
        public void BackgroundMapChoiceAndMapTogglesAreSent()
        {
            var search = new SearchPositionViewModel(events);
            var toolBar = new ToolBarViewModel(events, new RefPointToolBarViewModel(events), new LaneToolBarViewModel(events),
                new ConnectionToolBarViewModel(events), new LocationPlanToolBarViewModel(events), new ApproachToolBarViewModel(events));
            search.SetMapType(MapType.OpenStreetMap);

            search.SelectedMapTile = MapType.WebMapService;
            events.PublishOnUIThread(new RevertSelectedMapTileMessage());
            events.PublishOnUIThread(new HotkeyEventMessage(Key.H));
            toolBar.RulerModeCommand.Execute(null);

            Assert.Equal(MapType.WebMapService, recorder.Messages.OfType<SelectedMapEventMessage>().Last().MapSelected);
            Assert.Equal(MapType.OpenStreetMap, search.SelectedMapTile);
            Assert.True(recorder.Messages.OfType<HideLaneIDEventMessage>().Single().IsLaneIDHidden);
            Assert.Equal(BehaviorType.RulerDrawer, recorder.Messages.OfType<BehaviorChangeEventMessage>().Single().Behavior);
            Assert.True(toolBar.IsDrawingRulerModeOn);
        }

        /// <summary>
        /// The property grid's edit button on the speed limits opens the speed limit
        /// dialog, whose Add and Remove change the topology.
        /// </summary>
        [Fact]
        public void PropertyGridEditButtonEditsTheSpeedLimits()
        {
            var topologyVM = CreateTopologyViewModel();
            var dialogs = new DialogUser(dialog =>
            {
                var speedLimits = (EditSpeedLimitsViewModel)dialog;
                speedLimits.AddItemCommand.Execute(null);
                speedLimits.AddItemCommand.Execute(null);
                speedLimits.SpeedLimitVMs[1].Speed = 50;
                speedLimits.RemoveItemCommand.Execute(speedLimits.SpeedLimitVMs[0]);
                speedLimits.ExecuteClose();
            });
            var properties = new ObjectPropertiesViewModel(dialogs, events);
            events.PublishOnUIThread(new TopoObjectSelectedEventMessage(topologyVM));

            // The "..." button of the speed limits row hands the row's value to EditCommand.
            properties.EditCommand.Execute(topologyVM.SpeedLimitVMs);

            Assert.Equal(50u, Assert.Single(topologyVM.SpeedLimitVMs).Speed);
            Assert.Single(((IntersectionGeometry)topologyVM.DataModel).SpeedLimits.BackArray);
        }

        /// <summary>
        /// The navigation panel's Go sends its coordinates to the map.
        /// </summary>
        [Fact]
        public void LocationNavigationGoesToTheTypedPosition()
        {
            var navigation = CreateContainer(null, typeof(LocationNavigationViewModel)).GetExportedValue<LocationNavigationViewModel>();
            navigation.Latitude = 48.125.ToString();
            navigation.Longitude = 11.5.ToString();

            navigation.Locate();

            var location = recorder.Messages.OfType<LocationEventMessage>().Single().Location;
            Assert.Equal(new[] { 48.125, 11.5 }, new[] { location.Latitude, location.Longitude });
        }

        /// <summary>
        /// The editor's parts come from a MEF container with the editor's aggregator and window
        /// manager (ContainerUtils); here with the given parts only.
        /// </summary>
        private CompositionContainer CreateContainer(IWindowManager windowManager, params Type[] parts)
        {
            var container = new CompositionContainer(new TypeCatalog(parts));
            var batch = new CompositionBatch();
            batch.AddExportedValue<IEventAggregator>(events);
            if (windowManager != null)
            {
                batch.AddExportedValue(windowManager);
            }
            container.Compose(batch);
            return container;
        }

        /// <summary>
        /// An intersection with a reference point, ingress lane 1 and egress lane 2, each with two
        /// nodes, added through the view models as the editor's browsers add them.
        /// </summary>
        private IntersectionGeometryViewModel CreateTopologyViewModel()
        {
            // As the editor loads a file: reinitialized, then wrapped in its view model.
            var intersection = J2735Factory.CreateIntersectionGeometry();
            J2735Factory.ReinitializeTopology(intersection);
            var topologyVM = new IntersectionGeometryViewModel(intersection, Path.Combine(folder, "x.int.xml"));
            topologyVM.AddChild(new Position3DViewModel(J2735Factory.CreatePosition3D(481234567, 115678901, 5200)), -1);
            for (byte id = 1; id <= 2; id++)
            {
                var lane = J2735Factory.CreateGenericLane(id, id == 1, id == 2);
                lane.AddChild(J2735Factory.CreateNodeXY(500 * id, 200, 330));
                lane.AddChild(J2735Factory.CreateNodeXY(500 * id, 2200, 330));
                topologyVM.AddChild(new GenericLaneViewModel(lane), -1);
            }
            return topologyVM;
        }

        /// <summary>
        /// Shows each dialog to the given user, who works it as its view would.
        /// </summary>
        private class DialogUser : IWindowManager
        {
            private readonly Action<object> user;

            public DialogUser(Action<object> user)
            {
                this.user = user;
            }

            public bool? ShowDialog(object rootModel, object context = null, IDictionary<string, object> settings = null)
            {
                user(rootModel);
                return true;
            }

            public void ShowWindow(object rootModel, object context = null, IDictionary<string, object> settings = null)
            {
                throw new NotSupportedException();
            }
        }

        private class Recorder : IHandle<object>
        {
            public List<object> Messages { get; } = new List<object>();

            public void Handle(object message)
            {
                Messages.Add(message);
            }
        }
    }
}

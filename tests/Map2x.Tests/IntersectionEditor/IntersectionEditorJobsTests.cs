using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Common.Actions;
using GuiLabs.Undo;
using IntersectionEditor.Comparer;
using IntersectionEditor.KmlUtils;
using IntersectionEditor.ViewModels.Data;
using J2735;
using Xunit;
using Resources = Common.Properties.Resources;

namespace Map2x.Tests.IntersectionEditor
{
    /// <summary>
    /// The editor's jobs that run without WPF (004): KML export, the lane comparison behind the
    /// GeoJSON merge import, and undo/redo of a property change. The topologies are built with
    /// J2735Factory as the editor builds them.
    /// </summary>
    public class IntersectionEditorJobsTests : IDisposable
    {
        private static readonly XNamespace Kml = "http://www.opengis.net/kml/2.2";

        private readonly string folder = Path.Combine(Path.GetTempPath(), "editor-" + Guid.NewGuid().ToString("N"));

        public IntersectionEditorJobsTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        [Fact]
        public void KmlExport_WritesRefPointLanesNodesAndConnectionAsPlacemarks()
        {
            var intersection = CreateIntersection((1, true, 1), (2, false, 0));
            var connection = J2735Factory.CreateConnection(intersection.LaneSet.BackArray[1]);
            connection.ConnectionID = 7;
            intersection.LaneSet.BackArray[0].AddChild(connection);

            var path = KmlExporter.ExportTopologyToKmlFile(intersection, "North", folder, false);

            Assert.Equal(Path.Combine(folder, "North.kml"), path);
            var placemarks = XDocument.Load(path).Descendants(Kml + "Placemark").ToList();
            Assert.Equal(new[] { "Reference Point", "Lane#1-1", "Lane#1-2", "Connection#7 - Lane#1 to Lane#2", "Lane#1", "Lane#2-1", "Lane#2-2", "Lane#2" },
                placemarks.Select(p => p.Element(Kml + "name").Value));
            var coordinates = placemarks.ToDictionary(p => p.Element(Kml + "name").Value, Coordinates);
            AssertPosition(coordinates["Reference Point"].Single(), 11.5678901, 48.1234567, 520);
            // Lane 1 ends 25 m east and 2 m south of the reference point, lane 2 starts 5 m east
            // and 5 m north of it.
            var metresPerDegreeEast = Math.Cos(48.1234567 * Math.PI / 180) * 111320;
            AssertPosition(coordinates["Lane#1-2"].Single(), 11.5678901 + 25 / metresPerDegreeEast, 48.1234567 - 2 / 111320.0, 0);
            AssertPosition(coordinates["Lane#2-1"].Single(), 11.5678901 + 5 / metresPerDegreeEast, 48.1234567 + 5 / 111320.0, 0);
            Assert.Equal(new[] { coordinates["Lane#1-1"].Single(), coordinates["Lane#1-2"].Single() }, coordinates["Lane#1"]);
            Assert.Equal(new[] { coordinates["Lane#1-1"].Single(), coordinates["Lane#2-1"].Single() }, coordinates["Connection#7 - Lane#1 to Lane#2"]);
        }

        [Fact]
        public void MergeImport_ReportsAndAppliesChangedAddedAndRemovedLanes()
        {
            var current = CreateIntersection((1, true, 1), (2, false, 0));
            var imported = CreateIntersection((1, true, 4), (3, false, 0));

            // The editor's sequence: reset, compare for the confirmation text, then apply.
            TopologyComparer.ResetData();
            var text = TopologyComparer.CompareTopologyAndGenerateText(imported, current);
            LaneComparer.currentTopologyLaneArray = current.LaneSet.BackArray;
            TopologyComparer.CompareTopologyAndApplyChange(imported, current);

            Assert.Contains(string.Format(Resources.MergeImportGeoJSONLanePropertyChangeNotifyMessage, 1), text);
            Assert.Contains(string.Format(Resources.MergeImportGeoJSONLaneIngressApproachChangeMessage, 4), text);
            Assert.Contains(string.Format(Resources.MergeImportGeoJSONLaneAddMessage, 3), text);
            Assert.Contains(string.Format(Resources.MergeImportGeoJSONLaneRemoveMessage, 2), text);
            Assert.Equal(new byte[] { 1, 3 }, current.LaneSet.BackArray.Select(l => l.laneID).OrderBy(id => id));
            Assert.Equal(4, current.LaneSet.BackArray.Single(l => l.laneID == 1).IngressApproach);
        }

        /// <summary>
        /// A connection with groups (3,5) keeps the group that the imported pair also holds and
        /// takes the other imported group; with both groups held only the changed ID is told.
        /// </summary>
        [Fact]
        public void MergeImport_KeepsTheSharedSignalGroupOfAConnection()
        {
            var (signalGroups, text) = MergeSignalGroups(7, 5, 1);
            Assert.Equal((7, 5), signalGroups);
            Assert.EndsWith(string.Format(Resources.MergeImportGeoJSONConnectionSignalGroupChangeMessage, 7), text);

            (signalGroups, text) = MergeSignalGroups(7, 3, 1);
            Assert.Equal((3, 7), signalGroups);
            Assert.EndsWith(string.Format(Resources.MergeImportGeoJSONConnectionSecondarySignalGroupChangeMessage, 7), text);

            (signalGroups, text) = MergeSignalGroups(5, 3, 2);
            Assert.Equal((3, 5), signalGroups);
            Assert.Equal(string.Format(Resources.MergeImportGeoJSONConnectionPropertyChangeNotifyMessage, 1, 2)
                + string.Format(Resources.MergeImportGeoJSONConnectionIDChangeMessage, 2), text);
        }

        [Fact]
        public void PropertyChange_IsUndoneAndRedoneThroughTheActionManager()
        {
            var lane = J2735Factory.CreateGenericLane(1, true, false);
            var laneVM = new GenericLaneViewModel(lane);
            var actionManager = new ActionManager();
            // As the property grid records an edit: one transaction holding the property change.
            using (actionManager.CreateTransaction())
            {
                actionManager.RecordAction(new ChangePropertyAction(laneVM, nameof(GenericLaneViewModel.IngressApproach), (byte)3));
            }
            Assert.Equal(3, lane.IngressApproach);

            actionManager.Undo();
            Assert.Equal(0, lane.IngressApproach);

            actionManager.Redo();
            Assert.Equal(3, laneVM.IngressApproach);
        }

        /// <summary>
        /// An intersection with its reference point at 48.1234567 N, 11.5678901 E, 520 m and the
        /// given lanes; each lane has two nodes (cm from the reference point).
        /// </summary>
        private static IntersectionGeometry CreateIntersection(params (byte Id, bool Ingress, byte Approach)[] lanes)
        {
            var intersection = J2735Factory.CreateIntersectionGeometry();
            intersection.Name = "North";
            intersection.AddChild(J2735Factory.CreatePosition3D(481234567, 115678901, 5200));
            foreach (var (id, ingress, approach) in lanes)
            {
                var lane = J2735Factory.CreateGenericLane(id, ingress, !ingress);
                lane.IngressApproach = approach;
                var y = ingress ? -200 : 500;
                lane.AddChild(J2735Factory.CreateNodeXY(500, y, 330));
                lane.AddChild(J2735Factory.CreateNodeXY(2500, y, 330));
                intersection.AddChild(lane);
            }
            return intersection;
        }

        /// <summary>
        /// Merges an imported connection into a current one with ID 1 and groups (3,5), as
        /// LaneComparer does: the text first, then the change.
        /// </summary>
        private static ((byte, byte), string) MergeSignalGroups(byte signalGroup, byte secondarySignalGroup, byte connectionID)
        {
            var current = new Connection { ConnectionID = 1, SignalGroup = 3, SecondarySignalGroup = 5 };
            var imported = new Connection { ConnectionID = connectionID, SignalGroup = signalGroup, SecondarySignalGroup = secondarySignalGroup };
            var text = ConnectionComparer.CompareConnectionAndGenerateText(imported, current, 1, 2);
            ConnectionComparer.CompareConnectionAndApplyChange(imported, current);
            return ((current.SignalGroup, current.SecondarySignalGroup), text);
        }

        private static void AssertPosition(double[] actual, double longitude, double latitude, double altitude)
        {
            Assert.Equal(longitude, actual[0], 9);
            Assert.Equal(latitude, actual[1], 9);
            Assert.Equal(altitude, actual[2], 9);
        }

        /// <summary>
        /// The placemark's coordinates as (longitude, latitude, altitude) triples.
        /// </summary>
        private static double[][] Coordinates(XElement placemark)
        {
            return placemark.Descendants(Kml + "coordinates").Single().Value
                .Split(new[] { ' ', '\n', '\r', '\t' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(tuple => tuple.Split(',').Select(v => double.Parse(v, CultureInfo.InvariantCulture)).ToArray())
                .ToArray();
        }
    }
}

/*
 * Runs the J2735 jobs end to end on the project J2735Model.CreateProject writes into location. The
 * jobs are XER export as MessageFrame and as MAPEM, MAPEM import into an empty project, a project
 * write and read, the plausibility checks, and GeoJSON import. AssertIntersection is shared by
 * both export tests; it pins the XER layout of the intersection and requires that program-only
 * data is left out. The import and round-trip tests check the read result against the values the
 * exports carry: reference ID 3/17, latitude 481234567, lane nodes, and a connection from lane 1
 * to lane 2 with signal group 5.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Xml.Linq;
using J2735;
using J2735.Checks;
using J2735.Import;
using J2735.Models;
using J2735.Utilities;
using Xunit;
using static Map2x.Tests.J2735.J2735Model;

namespace Map2x.Tests.J2735
{
    /// <summary>
    /// The jobs of the J2735 part (005): export, import, project files, checks, GeoJSON import. Each
    /// test works on the model that J2735Model builds the way the editor does.
    /// </summary>
    public class J2735JobsTests : ProjectFolderTests
    {
        [Fact]
        public void ExportMessageFrame_WritesMapDataAsXer()
        {
            // The first message is named North, which names the exported file.
            var message = CreateProject(location).MessageModels[0];

            message.ExportMessageFrame(new ExportParameter { OutputPath = location });

            var doc = XDocument.Load(Path.Combine(location, "North.msgfr.xer"));
            Assert.Equal("MessageFrame", doc.Root.Name.LocalName);
            Assert.Equal("18", doc.Root.Element("messageId").Value);
            // The intersection sits under value, MapData, intersections.
            var intersection = doc.Root.Element("value").Element("MapData").Element("intersections").Element("IntersectionGeometry");
            AssertIntersection(intersection);
        }

        [Fact]
        public void ExportMapem_WritesHeaderMapAndTrafficStreams()
        {
            var message = CreateProject(location).MessageModels[0];

            message.ExportMAPEM(new ExportParameter { OutputPath = location, Author = "Tester" });

            var doc = XDocument.Load(Path.Combine(location, "North.mapem.xer"));
            Assert.Equal("MAPEM", doc.Root.Name.LocalName);
            // The MAPEM root is expected to carry an XML comment naming SAE J2735.
            Assert.Contains(doc.Root.Nodes().OfType<XComment>(), c => c.Value.Contains("SAE J2735"));
            Assert.Equal("5", doc.Root.Element("header").Element("messageID").Value);
            Assert.Equal("4711", doc.Root.Element("header").Element("stationID").Value);
            AssertIntersection(doc.Root.Element("map").Element("intersections").Element("IntersectionGeometry"));
            // Exactly one traffic stream is expected; it ties ingress lane 1 to lane 2 with
            // primary signal group 5.
            var stream = doc.Root.Element("trafficStreams").Elements().Single();
            Assert.Equal("1", stream.Element("refLaneId").Value);
            Assert.Equal("2", stream.Element("refConnectTo").Value);
            Assert.Equal("5", stream.Element("signalGroups").Element("primary").Element("vt").Value);
        }

        [Fact]
        public void ImportMapem_RebuildsTopologyWithCoordinatesAndControlPoint()
        {
            // The MAPEM export runs first so that the import reads a file this test produced.
            CreateProject(location).MessageModels[0].ExportMAPEM(new ExportParameter { OutputPath = location });
            var project = ModelFactory.CreateProjectModel();

            project.ImportMessageFromFile(Path.Combine(location, "North.mapem.xer"));

            var message = project.MessageModels.Single();
            Assert.Equal("North", message.Name);
            var topology = (IntersectionGeometry)message.Topologies.Single();
            // The reference ID is compared as a whole, so region and ID must both come back.
            Assert.Equal(new IntersectionReferenceID { Region = 3, Id = 17 }, topology.ReferenceId);
            Assert.Equal(481234567, topology.RefPoint.Latitude);
            var lanes = topology.LaneSet.BackArray;
            // The second node of lane 1 must come back at its original offset (2500, -200).
            Assert.Equal(new Point(2500, -200), Nodes(lanes[0])[1].Coordinates);
            var connection = lanes[0].connectsTo.Connection.Single();
            // Same, not equal: the import must link the connection to the lane object in the
            // topology, not to a copy.
            Assert.Same(lanes[1], connection.DesLane);
            Assert.Equal(5, connection.SignalGroup);
            // The control point is only required to come back within 1.5 on each axis.
            Assert.Equal(ControlPoint.X, connection.ControlPoint.X, 1.5);
            Assert.Equal(ControlPoint.Y, connection.ControlPoint.Y, 1.5);
        }

        [Fact]
        public void WriteAndReadProject_RestoresMessagesAndTopologies()
        {
            var project = CreateProject(location);
            var lane = project.MessageModels[0].Topologies[0].LaneSet.BackArray[0];
            // VerifiedLatitude is set together with its Specified flag; longitude stays unset, so
            // the read must keep VerifiedLongitudeSpecified false.
            project.MessageModels[0].Topologies[0].RefPoint.VerifiedLatitude = 481234000;
            project.MessageModels[0].Topologies[0].RefPoint.VerifiedLatitudeSpecified = true;

            project.Write();

            Assert.True(File.Exists(project.ProjectFile));
            Assert.True(File.Exists(Path.Combine(location, "North.msg.xml")));
            // The topology file is named from region and ID, here 3 and 17.
            Assert.True(File.Exists(Path.Combine(location, "Intersection_3_17.int.xml")));
            var read = new ProjectModel();
            read.ReadProjectFile(location, project.ProjectFile);
            Assert.Equal("Crossing", read.ProjectName);
            var topology = read.MessageModels.Single().Topologies.Single();
            Assert.Equal(new IntersectionReferenceID { Region = 3, Id = 17 }, topology.ReferenceId);
            Assert.Equal(481234000, topology.RefPoint.VerifiedLatitude);
            Assert.False(topology.RefPoint.VerifiedLongitudeSpecified);
            var readLane = topology.LaneSet.BackArray[0];
            Assert.Equal(1, readLane.IngressApproach);
            Assert.Equal(Nodes(lane).Select(n => n.Coordinates), Nodes(readLane).Select(n => n.Coordinates));
            // The read must resolve the connection's destination to the read lane 2 itself.
            Assert.Same(topology.LaneSet.BackArray[1], readLane.connectsTo.Connection.Single().DesLane);
        }

        [Fact]
        public void Checks_PassSoundModelAndReportLaneWithoutApproach()
        {
            var project = CreateProject(location);
            // The model as built must pass every project check.
            Assert.Empty(new ProjectModelCheck().Check(project, ""));

            var topology = project.MessageModels[0].Topologies[0];
            // An approach ID of 0 is expected to count as missing and to yield exactly one issue.
            topology.LaneSet.BackArray[0].IngressApproach = 0;

            var issue = new TopologyCheck().Check(topology, "").Single();
            Assert.Equal(PlausibilityCode.MISSING_DE_APPROACH_ID, issue.Code);
            Assert.Equal(global::Common.EventMessages.InfoTypeEnum.INGRESS_MISSING, issue.ErrorType);
        }

        [Fact]
        public void Checks_AcceptAMergePointOnAnyNodeOfItsGroup()
        {
            var project = CreateProject(location);
            var lanes = project.MessageModels[0].Topologies[0].LaneSet.BackArray;
            // The first nodes of both lanes are bound into group 1; the ingress lane's node marks it.
            Nodes(lanes[0])[0].GroupID = 1;
            // Both first nodes share group 1, but only the ingress lane's node gets the mergePoint
            // attribute, so the check must look across the group.
            Nodes(lanes[1])[0].GroupID = 1;
            Nodes(lanes[0])[0].attributes.localNode = new NodeAttributeXYList
            {
                BackArray = new[] { new NodeAttributeXY { ItemElementName = NodeAttributeXYName.mergePoint, Item = new object() } }
            };

            Assert.Empty(new ProjectModelCheck().Check(project, ""));
        }

        [Fact]
        public void ImportGeoJson_BuildsLanesApproachAndSignalledConnection()
        {
            // Written under root rather than location.
            string file = Path.Combine(root, "crossing.geojson");
            File.WriteAllText(file, CrossingGeoJson);

            var intersection = new GeoJsonImporter().ImportIntersection(file, false);

            Assert.Equal(481000000, intersection.RefPoint.Latitude);
            Assert.Equal(115000000, intersection.RefPoint.Longitude);
            Assert.Equal(1, intersection.ApproachSet.BackArray.Single().ApproachID);
            var lanes = intersection.LaneSet.BackArray;
            Assert.Equal(new byte[] { 1, 2 }, lanes.Select(l => l.laneID));
            Assert.Equal(1, lanes[0].IngressApproach);
            Assert.Equal(350, Nodes(lanes[0])[0].Width);
            // Y values are compared within 0.5, the second as a step from the first, so both the
            // first node's offset and the node spacing are checked.
            Assert.Equal(-1113.2, Nodes(lanes[0])[0].Coordinates.Y, 0.5);
            Assert.Equal(-4452.8, Nodes(lanes[0])[1].Coordinates.Y - Nodes(lanes[0])[0].Coordinates.Y, 0.5);
            var connection = lanes[0].connectsTo.Connection.Single();
            Assert.Same(lanes[1], connection.DesLane);
            // ID and signal group of the connection come from the GeoJSON file.
            Assert.Equal(4, connection.ConnectionID);
            Assert.Equal(7, connection.SignalGroup);
            // The connection's own node list is expected to hold ten nodes, the same count the
            // export writes as its trajectory.
            Assert.Equal(10, ((NodeSetXY)connection.nodeList.Item).NodeXY.Length);
        }

        private static void AssertIntersection(XElement intersection)
        {
            // The reference ID is written as id and region under id.
            Assert.Equal("17", intersection.Element("id").Element("id").Value);
            Assert.Equal("3", intersection.Element("id").Element("region").Value);
            Assert.Equal("481234567", intersection.Element("refPoint").Element("lat").Value);
            Assert.Equal("115678901", intersection.Element("refPoint").Element("long").Value);
            Assert.Equal("5200", intersection.Element("refPoint").Element("elevation").Value);
            var lanes = intersection.Element("laneSet").Elements("GenericLane").ToList();
            Assert.Equal(new[] { "1", "2" }, lanes.Select(l => l.Element("laneID").Value));
            Assert.Equal("10", lanes[0].Element("laneAttributes").Element("directionalUse").Value);
            var deltas = lanes[0].Element("nodeList").Element("nodes").Elements("NodeXY").Select(n => n.Element("delta").Elements().Single()).ToList();
            // By J2735's offset ranges, the first node's offsets (500, -200) fit node-XY1, but the
            // second node lies 2000 from the first along x and needs node-XY3.
            Assert.Equal(new[] { "node-XY1", "node-XY3" }, deltas.Select(d => d.Name.LocalName));
            Assert.Equal("2000", deltas[1].Element("x").Value);
            var connection = lanes[0].Element("connectsTo").Element("Connection");
            Assert.Equal("2", connection.Element("connectingLane").Element("lane").Value);
            Assert.Equal("1", connection.Element("connectionID").Value);
            // The egress lane has no connections, so no connectsTo element may be written.
            Assert.Null(lanes[1].Element("connectsTo"));
            var trajectory = lanes[0].Element("regional").Element("SEQUENCE").Element("regExtValue").Element("ConnectionTrajectory-addGrpC");
            // The connection's trajectory is written through the regional extension of lane 1.
            Assert.Equal(10, trajectory.Element("nodes").Elements("NodeXY").Count());
            // Program data stays in the project files only.
            string[] programOnly = { "ApproachSet", "LocationPlan", "MapType", "Coordinates", "Width", "TextCoors", "ControlPoint", "Restrictions" };
            // Program data may appear nowhere in the intersection, however deeply nested.
            Assert.DoesNotContain(intersection.Descendants(), e => programOnly.Contains(e.Name.LocalName));
        }
    }
}

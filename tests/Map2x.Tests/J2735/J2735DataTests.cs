/*
 * Round-trips J2735 project data through the project file (Write, then ReadProjectFile into a
 * fresh ProjectModel), through the MAPEM and message-frame exports parsed back with XDocument, and
 * through MAPEM import. It checks that connection trajectories, node attributes, country codes and
 * road segments survive each step. Most tests start from CreateProject in the location folder and
 * compare node coordinates gathered by Nodes before and after. A connection's trajectory is held
 * both by its nodeList and by the lane's regional SEQUENCE entry, so several tests check that
 * edits, clones and removals keep those in step. The country code and a road segment's approach
 * set stay out of the exported message frame.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Xml.Linq;
using APIMapControl;
using J2735;
using J2735.Import;
using J2735.Models;
using J2735.Utilities;
using Xunit;
using static Map2x.Tests.J2735.J2735Model;

namespace Map2x.Tests.J2735
{
    /// <summary>
    /// Data that the J2735 jobs must keep from the editor to the files and back: connection
    /// trajectories, the topology's country code, road segments.
    /// </summary>
    public class J2735DataTests : ProjectFolderTests
    {
        [Fact]
        public void WriteAndReadProject_KeepsConnectionTrajectory()
        {
            var project = CreateProject(location);
            // The drawn nodes are captured before saving, so the read project's trajectory is
            // compared against exactly what was written.
            var drawn = Nodes(project.MessageModels[0].Topologies[0].LaneSet.BackArray[0].connectsTo.Connection[0]);

            project.Write();
            // A new ProjectModel reads the file, so nothing in the result can come from the
            // in-memory model that was written.
            var read = new ProjectModel();
            read.ReadProjectFile(location, project.ProjectFile);

            var lane = read.MessageModels.Single().Topologies.Single().LaneSet.BackArray[0];
            var connection = lane.connectsTo.Connection.Single();
            Assert.Equal(drawn.Select(n => n.Coordinates), Nodes(connection).Select(n => n.Coordinates));
            // The nodes the editor moves are the ones that the next save and export write.
            Assert.Same(lane.regional.SEQUENCE.Single(), connection.GenericLaneRegionalSEQUENCE);
            // Assert.Same checks reference identity rather than equal content. A copy would let
            // the node list and the saved trajectory drift apart after the first edit.
            Assert.Same(connection.nodeList.Item, connection.GenericLaneRegionalSEQUENCE.regExtValue.Item.nodes);
        }

        [Fact]
        public void ExportAndImportMapem_KeepConnectionTrajectory()
        {
            var project = CreateProject(location);
            var drawn = Nodes(project.MessageModels[0].Topologies[0].LaneSet.BackArray[0].connectsTo.Connection[0]);

            // The export writes North.mapem.xer into location, and the test then parses that file
            // as XML.
            project.MessageModels[0].ExportMAPEM(new ExportParameter { OutputPath = location });
            var lane = XDocument.Load(Path.Combine(location, "North.mapem.xer")).Descendants("GenericLane").First();
            // The trajectory is nested under the first GenericLane's regional SEQUENCE as
            // regExtValue/ConnectionTrajectory-addGrpC, holding the connection ID and a nodes list
            // of NodeXY elements.
            var trajectory = lane.Element("regional").Element("SEQUENCE").Element("regExtValue").Element("ConnectionTrajectory-addGrpC");
            Assert.Equal("1", trajectory.Element("connectionID").Value);
            Assert.Equal(10, trajectory.Element("nodes").Elements("NodeXY").Count());

            var imported = ModelFactory.CreateProjectModel();
            imported.ImportMessageFromFile(Path.Combine(location, "North.mapem.xer"));
            var connection = imported.MessageModels.Single().Topologies.Single().LaneSet.BackArray[0].connectsTo.Connection.Single();
            Assert.Equal(10, Nodes(connection).Length);
            // Each imported coordinate only has to match within 1.0 on each axis, so rounding
            // through the exported XER is accepted while the node order must still match.
            for (int i = 0; i < drawn.Length; i++)
            {
                Assert.Equal(drawn[i].Coordinates.X, Nodes(connection)[i].Coordinates.X, 1.0);
                Assert.Equal(drawn[i].Coordinates.Y, Nodes(connection)[i].Coordinates.Y, 1.0);
            }
        }

        [Fact]
        public void ConnectionWithoutTrajectory_IsSavedExportedAndImportedWithoutOne()
        {
            var project = CreateProject(location);
            // Lane 2 of intersection 99 has the id of the local egress lane.
            project.MessageModels[0].Topologies[0].LaneSet.BackArray[0].AddChild(J2735Factory.CreateRemoteConnection(2, 3, 99, 2));
            project.Write();
            var read = new ProjectModel();
            read.ReadProjectFile(location, project.ProjectFile);
            var connections = read.MessageModels.Single().Topologies.Single().LaneSet.BackArray[0].connectsTo.Connection;
            // The lane's own connection keeps its ten trajectory nodes while the remote connection
            // has none; the same pair of counts is asserted again after the MAPEM round trip
            // below.
            Assert.Equal(new[] { 10, 0 }, connections.Select(c => Nodes(c).Length));
            // The remote connection is not bound to the local lane that has its lane id.
            Assert.NotNull(connections[0].DesLane);
            Assert.Null(connections[1].DesLane);

            read.MessageModels[0].ExportMAPEM(new ExportParameter { OutputPath = location });
            // Single confirms that only connection 1's trajectory reaches the export; the remote
            // connection adds no entry.
            var trajectory = XDocument.Load(Path.Combine(location, "North.mapem.xer")).Descendants("ConnectionTrajectory-addGrpC").Single();
            Assert.Equal("1", trajectory.Element("connectionID").Value);

            var imported = ModelFactory.CreateProjectModel();
            imported.ImportMessageFromFile(Path.Combine(location, "North.mapem.xer"));
            connections = imported.MessageModels.Single().Topologies.Single().LaneSet.BackArray[0].connectsTo.Connection;
            Assert.Equal(new[] { 10, 0 }, connections.Select(c => Nodes(c).Length));
        }

        [Fact]
        public void WriteAndReadProject_KeepsWhatFollowsAnEmptyAttributeList()
        {
            var project = CreateProject(location);
            var attributes = Nodes(project.MessageModels[0].Topologies[0].LaneSet.BackArray[0])[0].attributes;
            // Empty lists, as the editor creates them before its attribute dialogs open.
            attributes.localNode = new NodeAttributeXYList();
            attributes.enabled = new SegmentAttributeXYList();
            // dElevation stands for the data that follows the empty lists in the saved file;
            // reading back 12 shows the reader did not stop at or skip past them.
            attributes.dElevation = 12;
            attributes.dElevationSpecified = true;

            project.Write();
            var read = new ProjectModel();
            read.ReadProjectFile(location, project.ProjectFile);
            var readAttributes = Nodes(read.MessageModels.Single().Topologies.Single().LaneSet.BackArray[0])[0].attributes;
            Assert.Equal(12, readAttributes.dElevation);
        }

        [Fact]
        public void CopiedLane_KeepsItsOwnNodeSpeedLimits()
        {
            var lane = CreateProject(location).MessageModels[0].Topologies[0].LaneSet.BackArray[0];
            var node = Nodes(lane)[0];
            // The original node gets one speed limit before the clone, so the copy should start
            // with exactly one.
            node.AddChildToSpeedLimitList(J2735Factory.CreateRegulatorySpeedLimit(), -1);

            var copiedNode = Nodes((GenericLane)lane.Clone())[0];
            Assert.Single(copiedNode.attributes.data.speedLimits.BackArray);

            // Adding to the copy must leave the original at one entry, which holds only if Clone
            // gave the copy its own speed limit list rather than sharing it.
            copiedNode.AddChildToSpeedLimitList(J2735Factory.CreateRegulatorySpeedLimit(), -1);
            Assert.Single(node.attributes.data.speedLimits.BackArray);
        }

        [Fact]
        public void RemovedConnection_TakesItsTrajectoryAlong()
        {
            var project = CreateProject(location);
            var lane = project.MessageModels[0].Topologies[0].LaneSet.BackArray[0];

            // The connection is removed through its lane. The message-frame export below must then
            // carry no trajectory entry for it.
            lane.RemoveChild(lane.connectsTo.Connection.Single());

            project.MessageModels[0].ExportMessageFrame(new ExportParameter { OutputPath = location });
            Assert.Empty(XDocument.Load(Path.Combine(location, "North.msgfr.xer")).Descendants("ConnectionTrajectory-addGrpC"));
        }

        [Fact]
        public void ImportedConnectionWithoutTrajectory_GetsOneWithItsId()
        {
            var project = CreateProject(location);
            var lane = project.MessageModels[0].Topologies[0].LaneSet.BackArray[0];
            // Exported without trajectories, as ProjectViewModel.ExportMessage does unless polylines are asked for.
            lane.regional = null;
            project.MessageModels[0].ExportMAPEM(new ExportParameter { OutputPath = location });
            var imported = ModelFactory.CreateProjectModel();
            // The imported connection therefore arrives with no trajectory of its own.
            imported.ImportMessageFromFile(Path.Combine(location, "North.mapem.xer"));
            var importedLane = imported.MessageModels.Single().Topologies.Single().LaneSet.BackArray[0];
            var connection = importedLane.connectsTo.Connection.Single();

            // The editor draws a trajectory for it and adds it to its lane again.
            AddTrajectory(connection, new Point(500, -200), new Point(200, 500));
            // Adding the connection to its lane again is the step that must create the lane's
            // trajectory entry under connection ID 1, which the export below checks.
            importedLane.AddChild(connection);
            // Exporting into root keeps this file apart from the first export in location, which
            // has no trajectories.
            imported.MessageModels[0].ExportMAPEM(new ExportParameter { OutputPath = root });

            var trajectory = XDocument.Load(Path.Combine(root, "North.mapem.xer")).Descendants("ConnectionTrajectory-addGrpC").Single();
            Assert.Equal("1", trajectory.Element("connectionID").Value);
            Assert.Equal(10, trajectory.Element("nodes").Elements("NodeXY").Count());
        }

        [Fact]
        public void DuplicatedConnection_CarriesItsIdToTheTrajectory()
        {
            var connection = CreateProject(location).MessageModels[0].Topologies[0].LaneSet.BackArray[0].connectsTo.Connection[0];

            // Clone must carry connection ID 1 into the trajectory entry of the copy, not only
            // into the copy itself.
            var duplicate = (Connection)connection.Clone();

            Assert.Equal(1, duplicate.GenericLaneRegionalSEQUENCE.regExtValue.Item.connectionID);
        }

        [Fact]
        public void RemovedTrajectoryNode_LeavesTheSavedTrajectory()
        {
            var connection = CreateProject(location).MessageModels[0].Topologies[0].LaneSet.BackArray[0].connectsTo.Connection[0];
            // ToArray copies the nodes, so removing one from the connection cannot change the list
            // that the expectation is built from.
            var nodes = Nodes(connection).ToArray();

            connection.RemoveChild(nodes[1]);

            // Every node except index 1 must remain, in order, in the trajectory that gets saved;
            // this holds only if RemoveChild updated the saved trajectory as well as the
            // connection.
            Assert.Equal(nodes.Where((node, i) => i != 1), connection.GenericLaneRegionalSEQUENCE.regExtValue.Item.nodes.NodeXY);
        }

        [Fact]
        public void ImportGeoJson_SavedTopologyKeepsConnectionTrajectory()
        {
            string file = Path.Combine(root, "crossing.geojson");
            File.WriteAllText(file, CrossingGeoJson);
            var intersection = new GeoJsonImporter().ImportIntersection(file, false);
            var drawn = Nodes(intersection.LaneSet.BackArray[0].connectsTo.Connection[0]);

            // Saved and opened again as the editor does.
            string path = ProjectPathUtility.CreateTopologyFilePath(location, intersection);
            using (var stream = File.Create(path))
            {
                ProjectIOUtility.WriteXml(intersection, stream);
            }
            var read = ProjectIOUtility.ReadTopologyFile(path);

            var connection = read.LaneSet.BackArray[0].connectsTo.Connection.Single();
            // The trajectory entry must still hold connection ID 4 after the write and read, and
            // its node coordinates must match the imported ones.
            Assert.Equal(4, connection.GenericLaneRegionalSEQUENCE.regExtValue.Item.connectionID);
            Assert.Equal(drawn.Select(n => n.Coordinates), Nodes(connection).Select(n => n.Coordinates));
        }

        [Fact]
        public void ImportGeoJsonIntoRoadSegment_KeepsApproachesAndMapType()
        {
            string file = Path.Combine(root, "crossing.geojson");
            File.WriteAllText(file, CrossingGeoJson);
            var data = new GeoJsonImporter().ImportIntersection(file, false);
            // MapType is set before the conversion, so the test covers whether
            // ConvertToRoadSegment and the save both keep it.
            data.MapType = MapType.WebMapService;

            // As the editor's GeoJSON import into a road segment file does it, then saved and read.
            var roadSegment = J2735Factory.ConvertToRoadSegment(data);
            // ReinitializeTopology follows the conversion, in the same order as the editor's
            // GeoJSON import into a road segment file.
            J2735Factory.ReinitializeTopology(roadSegment);
            string path = ProjectPathUtility.CreateTopologyFilePath(location, roadSegment);
            using (var stream = File.Create(path))
            {
                ProjectIOUtility.WriteXml(roadSegment, stream);
            }
            // IsType fails if the file is read back as any type other than RoadSegment, for
            // example as an intersection.
            var read = Assert.IsType<RoadSegment>(ProjectIOUtility.ReadTopologyFile(path));

            Assert.Equal(1, read.ApproachSet.BackArray.Single().ApproachID);
            Assert.Equal(MapType.WebMapService, read.MapType);
        }

        [Fact]
        public void WriteAndReadProject_KeepsCountryCodeOutOfTheExport()
        {
            var project = CreateProject(location);
            project.MessageModels[0].Topologies[0].CountryCode = "de";

            project.Write();
            var read = new ProjectModel();
            read.ReadProjectFile(location, project.ProjectFile);
            // The value set as "de" reads back as "DE", so the lower-case input is upper-cased
            // somewhere between the setter and the read.
            Assert.Equal("DE", read.MessageModels.Single().Topologies.Single().CountryCode);

            // The country code is program data, not part of the J2735 message.
            project.MessageModels[0].ExportMessageFrame(new ExportParameter { OutputPath = location });
            var intersection = XDocument.Load(Path.Combine(location, "North.msgfr.xer")).Descendants("IntersectionGeometry").Single();
            // The intersection must have no regional element and no countryCode anywhere beneath
            // it, so the code cannot leak into the message through an extension.
            Assert.Null(intersection.Element("regional"));
            Assert.DoesNotContain(intersection.Descendants(), e => e.Name.LocalName == "countryCode");
        }

        [Fact]
        public void AddRoadSegment_IsSavedReadAndExported()
        {
            var project = CreateProject(location);
            // As MessageViewModel.AddRoadSegment and TopologyViewModel.CountryCode do it.
            var roadSegment = J2735Factory.CreateRoadSegment();
            roadSegment.ReferenceId.Region = 3;
            roadSegment.ReferenceId.Id = 18;
            roadSegment.Name = "Segment 3-18";
            roadSegment.CountryCode = "AT";
            project.MessageModels[0].Topologies.Add(roadSegment);

            project.Write();
            var read = new ProjectModel();
            read.ReadProjectFile(location, project.ProjectFile);
            var readSegment = (RoadSegment)read.MessageModels.Single().Topologies[1];
            // The read reference ID must match region 3 and ID 18 as set above.
            Assert.Equal(new RoadSegmentReferenceID { Region = 3, Id = 18 }, readSegment.ReferenceId);
            Assert.Equal("Segment 3-18", readSegment.Name);
            Assert.Equal("AT", readSegment.CountryCode);

            project.MessageModels[0].ExportMessageFrame(new ExportParameter { OutputPath = location });
            var segment = XDocument.Load(Path.Combine(location, "North.msgfr.xer")).Descendants("RoadSegment").Single();
            // The exported segment carries its ID under id/id; the region is not checked here.
            Assert.Equal("18", segment.Element("id").Element("id").Value);
            // These element names are project-only, and none may appear anywhere beneath the
            // exported RoadSegment.
            string[] programOnly = { "ApproachSet", "regional", "countryCode" };
            Assert.DoesNotContain(segment.Descendants(), e => programOnly.Contains(e.Name.LocalName));
        }

        [Fact]
        public void CountryCode_KeepsEveryLetter()
        {
            var intersection = J2735Factory.CreateIntersectionGeometry();

            intersection.CountryCode = "CZ";
            Assert.Equal("CZ", intersection.CountryCode);

            // Twenty-six letters come back unchanged, so the property keeps every letter of an
            // upper-case value without truncating it.
            intersection.CountryCode = "ABCDEFGHIJKLMNOPQRSTUVWXYZ";
            Assert.Equal("ABCDEFGHIJKLMNOPQRSTUVWXYZ", intersection.CountryCode);
        }
    }
}

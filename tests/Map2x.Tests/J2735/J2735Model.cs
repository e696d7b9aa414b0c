using System;
using System.IO;
using System.Linq;
using System.Windows;
using J2735;
using J2735.Models;
using J2735.Utilities;

namespace Map2x.Tests.J2735
{
    /// <summary>
    /// The J2735 tests' project folder: a fresh temporary folder per test, removed afterwards.
    /// </summary>
    public abstract class ProjectFolderTests : IDisposable
    {
        protected readonly string root = Path.Combine(Path.GetTempPath(), "j2735-" + Guid.NewGuid().ToString("N"));
        protected readonly string location;

        protected ProjectFolderTests()
        {
            location = Path.Combine(root, "Project");
            Directory.CreateDirectory(location);
        }

        public void Dispose()
        {
            Directory.Delete(root, true);
        }
    }

    /// <summary>
    /// Builds models with J2735Factory the way the editor builds them: a reference point, an
    /// ingress lane with a connection (and its 10-node trajectory) to an egress lane.
    /// </summary>
    internal static class J2735Model
    {
        public static readonly Point ControlPoint = new Point(1200, 900);

        /// <summary>
        /// An OCIT data set: reference point, leg, ingress lane 1 connected through reference line
        /// 4 (signal group 7) to lane 2.
        /// </summary>
        public const string CrossingGeoJson = @"{ ""type"": ""FeatureCollection"", ""features"": [
  { ""type"": ""Feature"", ""id"": ""REF"", ""properties"": { ""type"": ""GeoReferencePoint"" }, ""geometry"": { ""type"": ""Point"", ""coordinates"": [11.5, 48.1] } },
  { ""type"": ""Feature"", ""id"": ""LEG1"", ""properties"": { ""type"": ""leg"", ""nr"": 1 }, ""geometry"": { ""type"": ""LineString"", ""coordinates"": [[11.4999, 48.0999], [11.5001, 48.0998]] } },
  { ""type"": ""Feature"", ""id"": ""L1"", ""properties"": { ""type"": ""Lane"", ""nr"": 1, ""width"": 3.5, ""legRef"": ""LEG1"", ""isIngress"": true, ""connectsTo"": [""RL1""] },
    ""geometry"": { ""type"": ""LineString"", ""coordinates"": [[11.5, 48.0999], [11.5, 48.0995]] } },
  { ""type"": ""Feature"", ""id"": ""L2"", ""properties"": { ""type"": ""Lane"", ""nr"": 2, ""connectsFrom"": [""RL1""] },
    ""geometry"": { ""type"": ""LineString"", ""coordinates"": [[11.5001, 48.1], [11.5005, 48.1]] } },
  { ""type"": ""Feature"", ""id"": ""RL1"", ""properties"": { ""type"": ""ReferenceLine"", ""nr"": 4, ""signalization"": [""SG1""] },
    ""geometry"": { ""type"": ""LineString"", ""coordinates"": [[11.5, 48.0999], [11.5, 48.09995], [11.50005, 48.1], [11.5001, 48.1]] } },
  { ""type"": ""Feature"", ""id"": ""SG1"", ""properties"": { ""type"": ""Signalgroup"", ""nr"": 7 }, ""geometry"": null } ] }";

        /// <summary>
        /// Project "Crossing" in the given folder with message "North" holding intersection 3/17.
        /// </summary>
        public static IProjectModel CreateProject(string location)
        {
            var intersection = J2735Factory.CreateIntersectionGeometry();
            intersection.ReferenceId.Region = 3;
            intersection.ReferenceId.Id = 17;
            intersection.AddChild(J2735Factory.CreatePosition3D(481234567, 115678901, 5200));

            var ingress = J2735Factory.CreateGenericLane(1, true, false);
            ingress.IngressApproach = 1;
            AddNodes(ingress, new Point(500, -200), new Point(2500, -200));
            var egress = J2735Factory.CreateGenericLane(2, false, true);
            egress.EgressApproach = 2;
            AddNodes(egress, new Point(200, 500), new Point(200, 2500));
            intersection.AddChild(ingress);
            intersection.AddChild(egress);

            var connection = J2735Factory.CreateConnection(egress);
            connection.ConnectionID = 1;
            connection.SignalGroup = 5;
            connection.connectingLane.maneuver = "010000000000";
            AddTrajectory(connection, new Point(500, -200), new Point(200, 500));
            ingress.AddChild(connection);

            var message = ModelFactory.CreateMapMessageModel("North");
            message.ItsPduHeader.stationID = 4711;
            message.Topologies.Add(intersection);

            var project = ModelFactory.CreateProjectModel();
            project.ProjectName = "Crossing";
            project.Location = location;
            project.ProjectFile = ProjectPathUtility.CreateProjectFilePath(location, project.ProjectName);
            project.MessageModels.Add(message);
            return project;
        }

        /// <summary>
        /// Adds nodes at the given coordinates (cm from the reference point); each delta is the
        /// offset from the previous node, as the editor keeps it.
        /// </summary>
        public static void AddNodes(ICompoundTopoObject parent, params Point[] points)
        {
            var previous = new Point(0, 0);
            foreach (var point in points)
            {
                var node = J2735Factory.CreateNodeXY(point.X, point.Y, 330);
                var delta = (INodeXYDelta)node.delta.Item;
                delta.X = (int)(Math.Round(point.X) - Math.Round(previous.X));
                delta.Y = (int)(Math.Round(point.Y) - Math.Round(previous.Y));
                previous = point;
                parent.AddChild(node);
            }
        }

        /// <summary>
        /// The trajectory the editor draws for the connection: 10 points of the Bezier curve from
        /// start to end with both inner control points on ControlPoint, added to the connection's
        /// nodes.
        /// </summary>
        public static void AddTrajectory(Connection connection, Point start, Point end)
        {
            var points = Enumerable.Range(0, 10).Select(i => i / 9.0).Select(t => new Point(
                Math.Pow(1 - t, 3) * start.X + 3 * t * (1 - t) * ControlPoint.X + Math.Pow(t, 3) * end.X,
                Math.Pow(1 - t, 3) * start.Y + 3 * t * (1 - t) * ControlPoint.Y + Math.Pow(t, 3) * end.Y)).ToArray();
            AddNodes(connection, points);
        }

        public static NodeXY[] Nodes(GenericLane lane)
        {
            return ((NodeSetXY)lane.nodeList.Item).NodeXY;
        }

        public static NodeXY[] Nodes(Connection connection)
        {
            return ((NodeSetXY)connection.nodeList.Item).NodeXY;
        }
    }
}

/*
 * Turns an intersection topology into a SharpKml object tree for export. The reference point is
 * converted first, and its Point geometry, already in degrees, then anchors every lane node:
 * GetNodeCoordinate turns each node's X/Y offsets into latitude and longitude around it. Each lane
 * becomes a folder that holds one placemark per node, one line per connection to a lane of the
 * same intersection, and the lane's own line. Placemarks only point at style maps by "#id", so the
 * styles from KmlStyleManager are added to the document after the tree is built, once per document
 * even when several topologies share it.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using J2735;
using SharpKml.Base;
using SharpKml.Dom;
using Point = SharpKml.Dom.Point;

namespace IntersectionEditor.KmlUtils
{
    public class KmlConverter
    {
        /// <summary>
        /// Position3D holds latitude and longitude as integers in ten-millionths of a degree, so
        /// 376543210 becomes 37.654321 degrees. Elevation uses integer division, which drops the
        /// remainder: 1234 gives 123, not 123.4.
        /// </summary>
        public static Placemark ConvertRefPointToPlacemark(Position3D position3D)
        {
            var placemark = new Placemark();
            placemark.Name = "Reference Point";

            var styleMap = KmlStyleManager.Instance.GetStyleMap(KmlFigureType.RefPoint);
            // The StyleUrl is a fragment reference to the style map's id, which resolves only once
            // AddStylesToKmlDocument has put that map into the same document.
            placemark.StyleUrl = new Uri("#" + styleMap.Id, UriKind.Relative);

            // divide by 10000000 to complete the conversion
            double latitude = position3D.Latitude / 10000000.0;
            double longitude = position3D.Longitude / 10000000.0;
            // divide by 10 to complete the conversion
            int elevation = position3D.Elevation / 10;
            Point point = new Point();
            point.Coordinate = new Vector(latitude, longitude, elevation);
            placemark.Geometry = point;
            return placemark;
        }

        /// <summary>
        /// Builds a point placemark for one lane node and leaves the name to the caller. Width and
        /// elevation deltas appear in the description only when they are nonzero, divided by 100
        /// and by 10. With DWidth 0 and DElevation 25 the text is a leading newline followed by
        /// "Delta Elevation: 2.5", and with both zero the text stays unset.
        /// </summary>
        public static Placemark ConvertNodeToPlacemark(NodeXY node, Point refPoint)
        {
            Placemark placemark = new Placemark();
            placemark.Description = new Description();
            
            if (node.DWidth != 0)
            {
                placemark.Description.Text = string.Format("Delta Width: {0}", node.DWidth / 100.0);
            }
            if (node.DElevation != 0)
            {
                placemark.Description.Text += string.Format("\nDelta Elevation: {0}", node.DElevation / 10.0);
            }

            StyleMapCollection styleMap = KmlStyleManager.Instance.GetStyleMap(KmlFigureType.Node);
            placemark.StyleUrl = new Uri("#" + styleMap.Id, UriKind.Relative);

            Point point = new Point();
            point.Coordinate = GetNodeCoordinate(node, refPoint);
            placemark.Geometry = point;
            return placemark;
        }


        /// <summary>
        /// The reference Coordinate must already be in degrees. Node X and Y are divided by 100 and
        /// then by the metres in one degree, and a degree of longitude shrinks with the cosine of
        /// the reference latitude. At 60 degrees the cosine is 0.5, so an east offset adds twice as
        /// many degrees as the same north offset. Altitude is the elevation in tenths, so 125
        /// becomes 12.5.
        /// </summary>
        public static Vector GetNodeCoordinate(NodeXY node, Point refPoint)
        {
            // https://en.wikipedia.org/wiki/Geographic_coordinate_system
            // One degree of latitude is approximately 111 kilometers (69 miles). 
            // Longitude, one degree at the equator is also 111km but it reduces to zero at the poles. 
            // At 40 degrees the distance is 85 km (53 miles). 

            double refPointLatitudeInRadian = refPoint.Coordinate.Latitude * (Math.PI / 180);
            double metresPerDegreeLongitude = Math.Cos(refPointLatitudeInRadian) * Common.GeoConstants.LENGTH_OF_1_DECIMAL_DEGREE_LAT_IN_METER;

            double latitude = (node.Coordinates.Y / 100.0) / Common.GeoConstants.LENGTH_OF_1_DECIMAL_DEGREE_LAT_IN_METER;
            double longitude = (node.Coordinates.X / 100.0) / metresPerDegreeLongitude;

            Vector vector = new Vector();
            vector.Latitude = refPoint.Coordinate.Latitude + latitude;
            vector.Longitude = refPoint.Coordinate.Longitude + longitude;
            vector.Altitude = node.Elevation / 10.0;
            return vector;
        }

        /// <summary>
        /// Draws a connection from the first node of its owning lane to the first node of its
        /// destination lane. The owning lane is conn.Parent, which must be a GenericLane, and both
        /// lanes' nodeList.Item must be a NodeSetXY with at least one node.
        /// </summary>
        public static Placemark ConvertConnectionToPlacemark(Connection conn, Point refPoint, bool exportAsPolyline)
        {
            Placemark placemark = new Placemark();
            GenericLane startLane = conn.Parent as GenericLane;
            GenericLane endLane = conn.DesLane;
            placemark.Name = string.Format("Connection#{0} - Lane#{1} to Lane#{2}", conn.ConnectionID, startLane.laneID, endLane.laneID);

            placemark.Description = new Description();
            byte signalNumber = conn.SignalGroup;
            // A primary group of 0 falls back to a nonzero secondary one, so primary 0 with
            // secondary 4 shows "SignalGroup=4", while primary 3 shows 3 whatever the secondary
            // is.
            if (conn.SignalGroup == 0 && conn.SecondarySignalGroup != 0)
            {
                signalNumber = conn.SecondarySignalGroup;
            }
            placemark.Description.Text = string.Format("SignalGroup={0}", signalNumber);

            var styleMap = KmlStyleManager.Instance.GetStyleMap(KmlFigureType.Connection);
            placemark.StyleUrl = new Uri("#" + styleMap.Id, UriKind.Relative);

            SharpKml.Dom.LineString lineString = new SharpKml.Dom.LineString();
            lineString.Tessellate = true;
            lineString.Coordinates = new CoordinateCollection();

            NodeXY startNode = (startLane.nodeList.Item as NodeSetXY).NodeXY[0];
            NodeXY endNode = (endLane.nodeList.Item as NodeSetXY).NodeXY[0];

            Vector startPoint = GetNodeCoordinate(startNode, refPoint);
            Vector endPoint = GetNodeCoordinate(endNode, refPoint);
            lineString.Coordinates.Add(startPoint);
            
            // The regional node list supplies the middle points. Its first and last entries are
            // skipped because the two lane nodes stand for the ends, so five regional nodes add
            // three points, and two or fewer add none.
            if (exportAsPolyline && conn.GenericLaneRegionalSEQUENCE != null)
            {
                int polylineCount = conn.GenericLaneRegionalSEQUENCE.regExtValue.Item.nodes.NodeXY.Count();
                for (int i = 1; i < (polylineCount - 1); ++i)
                {
                    NodeXY polylineNode = conn.GenericLaneRegionalSEQUENCE.regExtValue.Item.nodes.NodeXY[i];
                    Vector polylinePoint = GetNodeCoordinate(polylineNode, refPoint);
                    lineString.Coordinates.Add(polylinePoint);
                }
            }

            lineString.Coordinates.Add(endPoint);

            placemark.Geometry = lineString;
            return placemark;

        }

        /// <summary>
        /// Draws the lane as one tessellated line through all its nodes in list order, and
        /// describes it by lane type and approach numbers.
        /// </summary>
        public static Placemark ConvertLaneToPlaceMark(GenericLane lane, Point refPoint)
        {
            Placemark placemark = new Placemark();
            placemark.Name = string.Format("Lane#{0}", lane.laneID);

            string laneType = lane.laneAttributes.laneType.ItemElementName.ToString();
            byte ingressApproach = lane.IngressApproach;
            byte egressApproach = lane.EgressApproach;

            placemark.Description = new Description();
            placemark.Description.Text = "LaneType: " + laneType + 
                                         string.Format("\nIngress Approach: {0}", ingressApproach) +
                                         string.Format("\nEgress Approach: {0}", egressApproach);

            StyleMapCollection styleMap;
            // Each of the four IngressPath/EgressPath combinations maps to its own figure type, so
            // every lane gets exactly one style.
            if (lane.laneAttributes.IngressPath && !lane.laneAttributes.EgressPath)
            {
                //ingress only
                styleMap = KmlStyleManager.Instance.GetStyleMap(KmlFigureType.LaneIngress);
            }
            else if (!lane.laneAttributes.IngressPath && lane.laneAttributes.EgressPath)
            {
                //egress only
                styleMap = KmlStyleManager.Instance.GetStyleMap(KmlFigureType.LaneEgress);
            }
            else if (lane.laneAttributes.IngressPath && lane.laneAttributes.EgressPath)
            {
                styleMap = KmlStyleManager.Instance.GetStyleMap(KmlFigureType.LaneBothDir);
            }
            else
            {
                //neither ingress nor egress
                styleMap = KmlStyleManager.Instance.GetStyleMap(KmlFigureType.LaneNoDir);
            }

            placemark.StyleUrl = new Uri("#" + styleMap.Id, UriKind.Relative);

            SharpKml.Dom.LineString lineString = new SharpKml.Dom.LineString();
            lineString.Tessellate = true;
            lineString.Coordinates = new CoordinateCollection();

            NodeXY[] nodes = (lane.nodeList.Item as NodeSetXY).NodeXY;
            foreach (var node in nodes)
            {
                Vector point = GetNodeCoordinate(node, refPoint);
                lineString.Coordinates.Add(point);
            }

            placemark.Geometry = lineString;
            return placemark;

        }

        /// <summary>
        /// Adds, in this order, one placemark per node, then the connection lines, then the lane
        /// line. Node placemarks take the folder name plus a one-based index, such as "Lane#5-1"
        /// and "Lane#5-2". The description starts with the lane name and gains one line per drawn
        /// connection.
        /// </summary>
        public static Folder ConvertLaneToFolder(GenericLane lane, Point refPoint, bool exportAsPolyline)
        {
            Folder laneFolder = new Folder();
            laneFolder.Name = string.Format("Lane#{0}", lane.laneID);
            laneFolder.Open = true;

            laneFolder.Description = new Description();
            laneFolder.Description.Text = "Name: " + lane.name;

            NodeXY[] nodes = (lane.nodeList.Item as NodeSetXY).NodeXY;
            for (int i = 0; i < nodes.Length; ++i)
            {
                Placemark nodePlacemark = ConvertNodeToPlacemark(nodes[i], refPoint);
                nodePlacemark.Name = laneFolder.Name + string.Format("-{0}", i + 1);
                laneFolder.AddFeature(nodePlacemark);

            }

            if (lane.connectsTo != null)
            {
                Connection[] connections = lane.connectsTo.Connection;
                foreach (var connection in connections)
                {
                    // Connections to another intersection, or without a destination lane, are left
                    // out of both the description and the drawing, because
                    // ConvertConnectionToPlacemark needs the destination lane's nodes.
                    if (connection.remoteIntersection != null || connection.DesLane == null)
                    {
                        continue;
                    }
                    laneFolder.Description.Text += string.Format("\nConnects To Lane#{0}", connection.DesLane.laneID) +
                                                   string.Format(" - Signal Group: {0}", connection.SignalGroup);
                    Placemark connectionPlacemark = ConvertConnectionToPlacemark(connection, refPoint, exportAsPolyline);
                    laneFolder.AddFeature(connectionPlacemark);
                }
            }          


            Placemark lanePlacemark = ConvertLaneToPlaceMark(lane, refPoint);
            laneFolder.AddFeature(lanePlacemark);

            return laneFolder;
        }

        /// <summary>
        /// Creates the open folder for one topology, with a description of its name, region,
        /// revision and lane width. ConvertTopologyCoreDataToKml fills in the content later.
        /// </summary>
        private static Folder CreateNewTopoFolder(ITopology topology)
        {
            Folder topoFolder = new Folder();
            topoFolder.Name = topology.Name;
            topoFolder.Open = true;

            topoFolder.Description = new Description();
            topoFolder.Description.Text = "Name: " + topology.Name + 
                                          string.Format("\nRegion: {0}", topology.ReferenceId.Region) +
                                          string.Format("\nRevision: {0}", topology.Revision) +
                                          string.Format("\nLane Width: {0}", topology.LaneWidth);
            return topoFolder;
        }


        /// <summary>
        /// Nests the content as Kml, then a Document named after the topology, then the topology
        /// folder. The folder is attached before it is filled, which works because the same folder
        /// object is filled in place.
        /// </summary>
        public static Kml ConvertTopologyToKml(ITopology topology, bool exportAsPolyline)
        {
            Folder topoFolder = CreateNewTopoFolder(topology);

            Document document = new Document();
            document.Name = topology.Name;
            document.Open = true;
            document.AddFeature(topoFolder);

            Kml kmlDocument = new Kml();
            kmlDocument.Feature = document;

            ConvertTopologyCoreDataToKml(topology, topoFolder, exportAsPolyline);
            AddStylesToKmlDocument(document);

            return kmlDocument;
        }

        /// <summary>
        /// Each topology gets one folder under a single "Overview" folder, in list order, and an
        /// empty list leaves that folder empty. Styles are added once for the whole document
        /// because every placemark refers to the same shared style maps.
        /// </summary>
        public static Kml ConvertTopologiesToKml(IReadOnlyList<ITopology> topologyList, bool exportAsPolyline)
        {
            Document totalDocument = new Document();
            totalDocument.Open = true;

            var overviewFolder = new Folder();
            overviewFolder.Name = "Overview";
            overviewFolder.Open = true;


            for (int i = 0; i < topologyList.Count; ++i)
            {
                Folder topoFolder = CreateNewTopoFolder(topologyList[i]);
                overviewFolder.AddFeature(topoFolder);
                ConvertTopologyCoreDataToKml(topologyList[i], topoFolder, exportAsPolyline);
            }

            totalDocument.AddFeature(overviewFolder);

            Kml kmlDocument = new Kml();
            kmlDocument.Feature = totalDocument;

            AddStylesToKmlDocument(totalDocument);

            return kmlDocument;
        }

        /// <summary>
        /// For every KmlFigureType value, adds the normal style, the highlight style and the style
        /// map that links them, so that each "#id" StyleUrl finds its target inside the document.
        /// </summary>
        private static void AddStylesToKmlDocument(Document kmlDocument)
        {
            foreach (KmlFigureType figureType in Enum.GetValues(typeof(KmlFigureType)))
            {
                var normalStyle = KmlStyleManager.Instance.GetStyle(figureType, StyleState.Normal);
                var highlightStyle = KmlStyleManager.Instance.GetStyle(figureType, StyleState.Highlight);
                var styleMap = KmlStyleManager.Instance.GetStyleMap(figureType);
                kmlDocument.AddStyle(normalStyle);
                kmlDocument.AddStyle(highlightStyle);
                kmlDocument.AddStyle(styleMap);
            }
        }

        /// <summary>
        /// Adds nothing without a reference point, because every node position is computed from it.
        /// Without a lane set, only the reference point placemark is added.
        /// </summary>
        private static void ConvertTopologyCoreDataToKml(ITopology topology, Folder topoFolder, bool exportAsPolyline)
        {
            //POINT -- RefPoint Overview
            if (topology.RefPoint == null)
            {
                return;
            }

            Placemark refPointPlaceMark = ConvertRefPointToPlacemark(topology.RefPoint);
            topoFolder.AddFeature(refPointPlaceMark);

            // This Point already holds degrees, which is what GetNodeCoordinate expects as its
            // reference.
            var refPointGeo = refPointPlaceMark.Geometry as Point;

            if (topology.LaneSet == null)
            {
                return;
            }

            foreach (var lane in topology.LaneSet.BackArray)
            {
                Folder laneFolder = ConvertLaneToFolder(lane, refPointGeo, exportAsPolyline);
                topoFolder.AddFeature(laneFolder);
            }
        }
    }
}

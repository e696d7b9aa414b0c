using GeoJSON.Net;
using GeoJSON.Net.Feature;
using GeoJSON.Net.Geometry;
using J2735.Utilities;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Windows;
using Point = System.Windows.Point;

namespace J2735.Import
{
    /// <summary>
    /// Importer for a map data set in geoJSON. 
    /// The class assumes the geoJSON file denotes an intersection according the OCIT standard.
    /// See UpperEG Profil Datensatz Strassenmodel
    /// </summary>
    public class GeoJsonImporter
    {
        /// <summary>
        /// Feature properties are matched by exact, case-sensitive key and type names, so "lane" or
        /// "TYPE" in the file is not recognised.
        /// </summary>
        private const string PROPERTY_TYPE_KEY = "type";
        private const string PROPERTY_NR_KEY = "nr";
        private const string PROPERTY_NAME_KEY = "name";
        private const string PROPERTY_CONNECTS_FROM_KEY = "connectsFrom";
        private const string PROPERTY_CONNECTS_TO_KEY = "connectsTo";
        private const string PROPERTY_SIGNALIZATION_KEY = "signalization";
        private const string PROPERTY_WIDTH_KEY = "width";
        //The following 3 properties are used to determine if a lane is a ingress lane or a egress lane
        private const string PROPERTY_LEG_REF_KEY = "legRef";
        private const string PROPERTY_IS_INGRESS_KEY = "isIngress";
        private const string PROPERTY_SHARE_WITH_KEY = "sharedWith";
        private const string PROPERTY_MANEUVER_KEY = "maneuver";
        private const string LANE_TYPE_NAME = "Lane";
        private const string CROSSWALK_TYPE_NAME = "Crosswalk";
        private const string REFERENCE_LINE_TYPE_NAME = "ReferenceLine";
        private const string SIGNAL_GROUP_TYPE_NAME = "Signalgroup";
        private const string GEO_REF_POINT_TYPE_NAME = "GeoReferencePoint";
        private const string LEG_TYPE_NAME = "leg";  // 'leg' is the attribute name of geoJSON file
        /// <summary>
        /// Only EARTH_RADIUS, DISTANCE_PER_LAT and CENTIMETER feed the coordinate conversions;
        /// CIRCUMFERENCE / 360 gives the value of DISTANCE_PER_LAT.
        /// </summary>
        private const double EARTH_RADIUS = 6378137.0;
        private const double CIRCUMFERENCE = 40075016.69;
        private const double DISTANCE_PER_LAT = 111319.49;      //CIRCUMFERENCE / 360
        private const double CENTIMETER = 100.0;
        /// <summary>
        /// DEFAULT_WAIT_AREA_LENGTH is 100 cm, the length that CreateWaitingArea extends a crosswalk
        /// by.
        /// </summary>
        private const double DEFAULT_WAIT_AREA_LENGTH = 100.0;
        /// <summary>
        /// Per-import state: both reference fields and the lane map are reset at the start of each
        /// ImportIntersection, so one instance must not run two imports at once.
        /// </summary>
        private IPosition refPointCoord = null;                 //refPoint in geoJSON
        private Position3D refPoint = null;                     //OCIT intersection refPoint
        Dictionary<string, GenericLane> lanes = null;

        /// <summary>
        /// Import a intersection map data according to OCIT map data specification from geoJSON file.
        /// </summary>
        /// <param name="filePath">file path of the geoJSON file</param>
        /// <param name="reverseIngressNodeOrder">reverse the node positions of the ingress lanes</param>
        /// <returns>IntersectionGeometry, null if failed </returns>
        /// <exception cref="InvalidGeoJsonException">throws when geoJSON file has wrong format, or some specified fields are not found</exception>
        public IntersectionGeometry ImportIntersection(string filePath, bool reverseIngressNodeOrder)
        {
            string geoJson = File.ReadAllText(filePath);
            // File.ReadAllText throws instead of returning null, so a missing or unreadable file
            // surfaces as an IO exception.
            if (geoJson == null)
                return null;
            FeatureCollection featureCollection = JsonConvert.DeserializeObject<FeatureCollection>(geoJson);
            if (featureCollection == null)
                return null;
            return ImportIntersection(featureCollection, reverseIngressNodeOrder);
        }

        /// <summary>
        /// Import a intersection map data according to OCIT map data specification from geoJSON file.
        /// </summary>
        /// <param name="featureCollection">FeatureCollection from geoJSON file</param>
        /// <param name="reverseIngressNodeOrder">reverse the node positions of the ingress lanes</param>
        /// <returns>IntersectionGeometry, null if failed</returns>
        /// <exception cref="InvalidGeoJsonException">throws when geoJSON file has wrong format, or some specified fields are not found</exception>
        public IntersectionGeometry ImportIntersection (FeatureCollection featureCollection, bool reverseIngressNodeOrder)
        {
            if (featureCollection == null)
                return null;
            IntersectionGeometry intersection = J2735Factory.CreateIntersectionGeometry();
            // The reference point is cleared first so that the first feature to set it wins; every
            // later XY offset is measured from it.
            refPointCoord = null;
            refPoint = null;
            lanes = new Dictionary<string, GenericLane>();
            // go through features to distinguish the categories
            Dictionary<string, Feature> laneFeatures = new Dictionary<string, Feature>();
            Dictionary<string, Feature> crosswalkFeatures = new Dictionary<string, Feature>();
            Dictionary<string, Feature> refLineFeatures = new Dictionary<string, Feature>();
            Dictionary<string, Feature> signalGroupFeatures = new Dictionary<string, Feature>();
            Dictionary<string, Feature> legFeatures = new Dictionary<string, Feature>();
            foreach (Feature feature in featureCollection.Features)
            {
                IDictionary <string, object> properties = feature.Properties;
                // Every feature must have a "type" property, or the indexer throws
                // KeyNotFoundException; a feature of any other type is silently ignored.
                if (properties[PROPERTY_TYPE_KEY].Equals(LANE_TYPE_NAME))
                    laneFeatures.Add(feature.Id, feature);
                else if (properties[PROPERTY_TYPE_KEY].Equals(CROSSWALK_TYPE_NAME))
                    crosswalkFeatures.Add(feature.Id, feature);
                else if (properties[PROPERTY_TYPE_KEY].Equals(REFERENCE_LINE_TYPE_NAME))
                    refLineFeatures.Add(feature.Id, feature);
                else if (properties[PROPERTY_TYPE_KEY].Equals(SIGNAL_GROUP_TYPE_NAME))
                    signalGroupFeatures.Add(feature.Id, feature);
                else if (properties[PROPERTY_TYPE_KEY].Equals(GEO_REF_POINT_TYPE_NAME))
                    ImportGeoReferencePoint(feature, intersection);
                else if (properties[PROPERTY_TYPE_KEY].Equals(LEG_TYPE_NAME))
                    legFeatures.Add(feature.Id, feature);
            }
            // Lanes must all be imported before ImportConnections, which looks destination lanes
            // up by feature id in the lanes map.
            foreach (KeyValuePair<string, Feature> entry in laneFeatures)
            {
                ImportLane(entry.Value.Id, entry.Value.Properties, entry.Value.Geometry, intersection, legFeatures, reverseIngressNodeOrder);
            }
            foreach (KeyValuePair<string, Feature> entry in crosswalkFeatures)
            {
                ImportCrosswalk(entry.Value.Properties, entry.Value.Geometry, signalGroupFeatures, intersection);
            }
            foreach (KeyValuePair<string, Feature> entry in legFeatures)
            {
                ImportApproach(intersection, entry.Value.Geometry, entry.Value.Properties);
            }
            // Connections run last because a connection may point to any lane regardless of file
            // order.
            ImportConnections(laneFeatures, refLineFeatures, signalGroupFeatures, intersection.LaneWidth);
            return intersection;
        }

        /// <summary>
        /// Import the GeoReferencPoint
        /// </summary>
        /// <param name="geoReferencePointFeature"></param>
        /// <param name="intersection"></param>
        private void ImportGeoReferencePoint (Feature geoReferencePointFeature, IntersectionGeometry intersection)
        {
            IGeometryObject geometryObject = geoReferencePointFeature.Geometry;
            // Only a Point geometry is accepted; if one was already set from an earlier feature,
            // this point is ignored.
            if (geometryObject.Type != GeoJSONObjectType.Point)
                throw new InvalidGeoJsonException(string.Format("Expecting \"Point\" GeometryObject Type, got {0}", geometryObject.Type)); // Not a valid geo feature. Need to handle it.
            GeoJSON.Net.Geometry.Point geoPoint = geometryObject as GeoJSON.Net.Geometry.Point;
            IPosition position = geoPoint.Coordinates;
            if (refPoint == null)
                ImportRefPoint(position, intersection);
        }

        /// <summary>
        /// Import a Lane from GeoJSON Feature and add it to intersection
        /// </summary>
        /// <param name="properties">Feature properties dictionary, from geoJSON file</param>
        /// <param name="geometryObject">Feature geometry, from geoJSON file</param>
        /// <param name="intersection"></param>
        /// <param name="legFeatures">Leg feature </param>
        /// <param name="reverseIngressNodeOrder">Reverse node positions for ingress Lane </param>
        /// <exception cref="InvalidGeoJsonException">throws when geoJSON file has wrong format, or some specified fields are not found</exception>
        private void ImportLane (string featureId, IDictionary<string, object> properties, IGeometryObject geometryObject, IntersectionGeometry intersection, Dictionary<string, Feature> legFeatures, bool reverseIngressNodeOrder)
        {
            // Missing keys leave the out value null; Convert.ToByte(null) gives 0, so a lane
            // without "nr" gets lane id 0, and an nr above 255 throws OverflowException.
            properties.TryGetValue(PROPERTY_NR_KEY, out object nr);
            properties.TryGetValue(PROPERTY_NAME_KEY, out object laneName);
            properties.TryGetValue(PROPERTY_CONNECTS_TO_KEY, out object connectToArray);
            properties.TryGetValue(PROPERTY_CONNECTS_FROM_KEY, out object connectFromArray);
            ItemChoiceType laneType = ItemChoiceType.vehicle;
            // connectsTo/connectsFrom are expected to be JArray; any other non-null JSON type
            // makes the "as" cast null and throws NullReferenceException.
            bool hasConnectingLane = connectToArray != null && (connectToArray as JArray).Count > 0;
            bool hasIncomingLane = connectFromArray != null && (connectFromArray as JArray).Count > 0;
            properties.TryGetValue(PROPERTY_WIDTH_KEY, out object widthObject);
            properties.TryGetValue(PROPERTY_SHARE_WITH_KEY, out object sharedWithObject);
            //Creat Generic Lane
            GenericLane genericLane = J2735Factory.CreateGenericLane(Convert.ToByte(nr), Convert.ToString(laneName), hasConnectingLane, hasIncomingLane, laneType, Convert.ToString(sharedWithObject));
            properties.TryGetValue(PROPERTY_LEG_REF_KEY, out object legRefObject);
            properties.TryGetValue(PROPERTY_IS_INGRESS_KEY, out object isIngressObject);
            // Specifiy lane type (ingress lane / egress lane)
            if (legRefObject != null)
            {
                // An unknown legRef leaves legFeature null, and the next access throws when
                // isIngress is present.
                legFeatures.TryGetValue(legRefObject.ToString(), out Feature legFeature); // get the corresponding leg feature by legRef
                if (isIngressObject != null)
                {
                    //get corresponding leg's number
                    legFeature.Properties.TryGetValue(PROPERTY_NR_KEY, out object ingressApproachObject);
                    byte ingressApproachNr = Convert.ToByte(ingressApproachObject);
                    // Equals(true) matches only a boolean true; a string "true" makes the lane an
                    // egress lane.
                    if (isIngressObject.Equals(true))
                        genericLane.ingressApproach = ingressApproachNr;
                    else
                        genericLane.egressApproach = ingressApproachNr;
                }
            }
            // Add lane geometry
            if (!(geometryObject.Type == GeoJSONObjectType.LineString))
            {
                throw new InvalidGeoJsonException(string.Format("Expecting LineString GeometryObject Type, got {0}", geometryObject.Type));
            }
            LineString geoLaneLine = geometryObject as LineString;
            // Get lane node points
            var laneCoords = geoLaneLine.Coordinates;
            // Without an earlier reference point, the first node of the first imported lane
            // becomes the intersection origin.
            if (refPoint == null)
                ImportRefPoint(laneCoords[0], intersection);
            // Reversal only applies to lanes that feed others but are fed by none, i.e. ingress
            // lanes; all other lanes keep file order.
            bool needReverseNodeList = reverseIngressNodeOrder && hasConnectingLane && !hasIncomingLane; // check if node need to be reverse
            // ptIndex walks last-to-first when reversing: with 4 coords it goes 3,2,1,0. It is
            // re-evaluated after i++, so the final value, -1, is never used.
            for (int i = 0, ptIndex = needReverseNodeList ? laneCoords.Count - 1 - i : i; i < laneCoords.Count; i++, ptIndex = needReverseNodeList ? laneCoords.Count - 1 - i : i)
            {
                Point calculatedXY = CalcXYCoord(laneCoords[ptIndex]);
                // Width is given in metres and stored in cm; 3.25 becomes 325. Without it the
                // intersection default width is used.
                NodeXY node = J2735Factory.CreateNodeXY(calculatedXY.X, calculatedXY.Y, (widthObject != null ? Math.Round(Convert.ToDouble(widthObject) * CENTIMETER) : (intersection.LaneWidth)));
                genericLane.AddChild(node);
            }
            intersection.AddChild(genericLane);
            // Keyed by GeoJSON feature id, not lane number, because connectsTo entries refer to
            // feature ids.
            lanes.Add(featureId, genericLane);
        }

        /// <summary>
        /// Import a Crosswalk data from GeoJSON Feature and add to the intersection, must be called after the lanes and the signal group are imported.
        /// </summary>
        /// <param name="properties">Feature properties dictionary, from geoJSON file</param>
        /// <param name="geometryObject">Feature geometry, from geoJSON file</param>
        /// <param name="signalGroupFeatures">Feature collection of signal group</param>
        /// <param name="intersection"></param>
        private void ImportCrosswalk (IDictionary<string, object> properties, IGeometryObject geometryObject, Dictionary<string, Feature> signalGroupFeatures, IntersectionGeometry intersection)
        {
            properties.TryGetValue(PROPERTY_NR_KEY, out object nr);
            properties.TryGetValue(PROPERTY_NAME_KEY, out object laneName);
            properties.TryGetValue(PROPERTY_SIGNALIZATION_KEY, out object signalizationIDArray);
            properties.TryGetValue(PROPERTY_WIDTH_KEY, out object widthObject);
            properties.TryGetValue(PROPERTY_SHARE_WITH_KEY, out object sharedWithObject);
            properties.TryGetValue(PROPERTY_MANEUVER_KEY, out object maneuverObject);
            if (!(geometryObject.Type == GeoJSONObjectType.LineString))
            {
                throw new InvalidGeoJsonException(string.Format("Expecting LineString GeometryObject Type, got {0}", geometryObject.Type));
            }
            LineString geoLine = geometryObject as LineString;
            ReadOnlyCollection<IPosition> coords = geoLine.Coordinates;
            // Each end needs its own node plus a neighbour to set its direction, so at least two
            // nodes are required.
            if (coords.Count < 2)
            {
                throw new InvalidGeoJsonException("Cannot import crosswalk having less than 2 nodes");
            }
            if (refPoint == null)
                ImportRefPoint(coords[0], intersection);
            // The default crosswalk width is the intersection lane width plus 170 cm.
            GenericLane crosswalk1 = CreateWaitingArea(Convert.ToByte(nr), Convert.ToString(laneName), coords[0], coords[1], widthObject != null ? Math.Round(Convert.ToDouble(widthObject) * CENTIMETER) : (intersection.LaneWidth + 170), Convert.ToString(sharedWithObject));
            // The second waiting area is at the other end of the crosswalk. Its id is nr with bit
            // 7 set, e.g. nr 5 gives 133, so nr must be below 128 for the two ids to stay
            // distinct.
            GenericLane crossWalk2 = CreateWaitingArea(Convert.ToByte(Convert.ToByte(nr) | 128), Convert.ToString(laneName), coords[coords.Count - 1], coords[coords.Count - 2], widthObject != null ? Math.Round(Convert.ToDouble(widthObject) * CENTIMETER) : (intersection.LaneWidth + 170), Convert.ToString(sharedWithObject));
            intersection.AddChild(crosswalk1);
            intersection.AddChild(crossWalk2);
            //create Connection
            if (signalizationIDArray is JArray && (signalizationIDArray as JArray).Count > 0)
            {
                List<byte> sgNumberCollection = new List<byte>();
                for (int i = 0; i < (signalizationIDArray as JArray).Count; i++) // get the signalGroup ID in string type
                {
                    signalGroupFeatures.TryGetValue(Convert.ToString((signalizationIDArray as JArray)[i]), out Feature signalGroupFeature);
                    if (signalGroupFeature != null) // get the corresponding signalization feature by ID
                    {
                        signalGroupFeature.Properties.TryGetValue(PROPERTY_NR_KEY, out object sgNrObj);
                        // A signal group feature without "nr" contributes group 0; ids that are
                        // not found are skipped and do not keep a position in the list.
                        byte sgNr = sgNrObj != null ? Convert.ToByte(sgNrObj) : (byte)0;
                        sgNumberCollection.Add(sgNr);
                    }
                }
                // Each waiting area connects to the opposite one: con_1 goes from crosswalk1 to
                // crossWalk2 and con_2 the reverse, each taking the target's lane id as its
                // connection id.
                Connection con_1 = J2735Factory.CreateConnection(crossWalk2);
                con_1.ConnectionID = crossWalk2.laneID;
                Connection con_2 = J2735Factory.CreateConnection(crosswalk1);
                con_2.ConnectionID = crosswalk1.laneID;
                if (maneuverObject != null) // set maneuver
                {
                    string maneuverStr = Convert.ToString(maneuverObject);
                    crosswalk1.maneuvers = maneuverStr;
                    crossWalk2.maneuvers = maneuverStr;
                    con_1.connectingLane.maneuver = maneuverStr;
                    con_2.connectingLane.maneuver = maneuverStr;
                }
                // Only the first two resolved groups are used; more than two are ignored.
                if (sgNumberCollection != null)//set signal group
                {
                    if (sgNumberCollection.Count == 1) // primary signal group
                    {
                        con_1.SignalGroup = sgNumberCollection[0];
                        con_2.SignalGroup = sgNumberCollection[0];
                    }
                    else if (sgNumberCollection.Count > 1) // primary and secondary signal group
                    {
                        con_1.SignalGroup = sgNumberCollection[0];
                        con_2.SignalGroup = sgNumberCollection[0];
                        con_1.SecondarySignalGroup = sgNumberCollection[1];
                        con_2.SecondarySignalGroup = sgNumberCollection[1];
                    }
                }
                crosswalk1.AddChild(con_1);
                crossWalk2.AddChild(con_2);
            }
        }

        /// <summary>
        /// Import RefrencePoint in OCIT intersection and set it to the intersection.
        /// </summary>
        /// <param name="coordinate">IPosition from geoJSON file</param>
        /// <param name="intersection"></param>
        private void ImportRefPoint(IPosition coordinate, IntersectionGeometry intersection)
        {
            refPointCoord = coordinate;
            // Stored in 1e-7 degree units, e.g. 48.1234567 becomes 481234567; Convert.ToInt32
            // rounds half to even.
            refPoint = J2735Factory.CreatePosition3D(Convert.ToInt32(refPointCoord.Latitude * Math.Pow(10, 7)), Convert.ToInt32(refPointCoord.Longitude * Math.Pow(10, 7)));
            intersection.AddChild(refPoint);
        }

        /// <summary>
        /// Import Connections and add them to the OCIT lanes corresponding to the GeoJSON Lanes
        /// </summary>
        /// <param name="laneFeatures">Collection of Lane</param>
        /// <param name="refLineFeatures">Collection of ReferenceLine</param>
        /// <param name="signalGroupFeatures">Collection of SignalGroup</param>
        /// <param name="intersectionLaneWidth">Lane width of intersection</param>
        /// <exception cref="InvalidGeoJsonException">throws when geoJSON file has wrong format, or some specified fields are not found</exception>
        private void ImportConnections(Dictionary<string, Feature> laneFeatures, Dictionary<string, Feature> refLineFeatures, Dictionary<string, Feature> signalGroupFeatures, ushort intersectionLaneWidth)
        {
            foreach (var laneFeature in laneFeatures)
            {
                var laneProp = laneFeature.Value.Properties;
                laneProp.TryGetValue(PROPERTY_CONNECTS_TO_KEY, out object connectsTo);
                laneProp.TryGetValue(PROPERTY_MANEUVER_KEY, out object maneuver);
                JArray connectsToArray = connectsTo as JArray;
                // Lanes without a connectsTo array produce no connections.
                if (connectsToArray == null)
                    continue;
                GenericLane fromLane = lanes[laneFeature.Key]; // get the OCIT source lane corresponding to GeoJSON source lane and set the necessary messages
                for (int i = 0; i < connectsToArray.Count; i++)
                {
                    // The desLaneFeature could be a lane or a ReferenceLine
                    // First judge if desLaneFeature is a Lane
                    try
                    {
                        // A connectsTo id is first tried as a lane; a KeyNotFoundException means
                        // the id is treated as a ReferenceLine instead.
                        GenericLane desLane = lanes[connectsToArray[i].ToObject<string>()];
                        Connection connection = J2735Factory.CreateConnection(desLane);
                        // A direct lane-to-lane connection gets no signal group, maneuver or
                        // geometry.
                        fromLane.AddChild(connection);
                    }
                    catch (KeyNotFoundException)
                    {
                        // The desLaneFeature is not a Lane, so try if it is a ReferenceLine
                        string connectToFeatureId = connectsToArray[i].ToObject<string>();
                        Feature desLaneFeature = null;
                        try
                        {
                            desLaneFeature = refLineFeatures[connectToFeatureId];
                        }
                        catch (KeyNotFoundException)
                        {
                            Common.Logger.GetLog().Warn("Cannot find ReferenceLine by ID " + connectToFeatureId + ". Skipping this connectsTo entry.");
                            continue;
                        }
                        IDictionary<string, object> desLaneProps = desLaneFeature.Properties;
                        // This check can only fail if refLineFeatures holds a feature of another
                        // type, because it is filled only with ReferenceLine features.
                        if (!desLaneProps[PROPERTY_TYPE_KEY].Equals(REFERENCE_LINE_TYPE_NAME))
                        {
                            Common.Logger.GetLog().Warn("Feature " + connectToFeatureId + " is not ReferenceLine. Skipping this connectsTo entry.");
                            continue;
                        }
                        // Find a Lane feature that connects from the ReferenceLine
                        foreach (var desLaneEntry in laneFeatures)
                        {
                            var desLaneProp = desLaneEntry.Value.Properties;
                            desLaneProp.TryGetValue(PROPERTY_CONNECTS_FROM_KEY, out object connectsFrom);
                            // The destination is the lane whose connectsFrom lists this
                            // ReferenceLine; every such lane gets its own connection.
                            if (!(connectsFrom is JArray connectsFromArray))
                                continue;
                            // Check if the lane id is in the connectFrom list
                            for (int j = 0; j < connectsFromArray.Count; j++)
                            {
                                string connectsFromId = connectsFromArray[j].ToObject<string>();
                                if (!desLaneFeature.Id.Equals(connectsFromId))
                                    continue;

                                desLaneProps.TryGetValue(PROPERTY_SIGNALIZATION_KEY, out object signalization);
                                List<byte> sgNumberCollection = new List<byte>();
                                // A ReferenceLine without signalization produces no connection for
                                // this lane.
                                if (signalization is JArray && (signalization as JArray).Count > 0)
                                {
                                    for (int k = 0; k < (signalization as JArray).Count; k++) // get the signalGroup ID in string type
                                    {
                                        signalGroupFeatures.TryGetValue(Convert.ToString((signalization as JArray)[k]), out Feature signalGroupFeature);
                                        if (signalGroupFeature != null) // get the corresponding signalization feature by ID
                                        {
                                            signalGroupFeature.Properties.TryGetValue(PROPERTY_NR_KEY, out object sgNrObj);
                                            byte sgNr = sgNrObj != null ? Convert.ToByte(sgNrObj) : (byte)0;
                                            sgNumberCollection.Add(sgNr);
                                        }
                                    }
                                    if (!(desLaneFeature.Geometry.Type == GeoJSONObjectType.LineString))  // get refLine nodes
                                    {
                                        throw new InvalidGeoJsonException(string.Format("Expecting LineString GeometryObject Type, got {0}", desLaneFeature.Geometry.Type));
                                    }
                                    LineString geoLine = desLaneFeature.Geometry as LineString;
                                    ReadOnlyCollection<IPosition> coords = geoLine.Coordinates;
                                    Connection con = CreateConnectionFromGeoJson(desLaneProps, sgNumberCollection, desLaneEntry.Key);
                                    // With 4 or more nodes the path is padded to exactly 10 nodes:
                                    // the first Count-1 nodes, then copies of the second-to-last
                                    // node, then the last node. For 6 coords that is 5 + 4 + 1.
                                    // More than 10 coords gives more than 10 nodes, because no
                                    // copies are added.
                                    if (coords.Count >= 4)
                                    {
                                        int remainingNodeNum = ConnectionTrajectoryaddGrpC.MAX_NODES - coords.Count + 1; // reserve 1 node space for the last node
                                        for (int l = 0; l < coords.Count - 1; l++)
                                        {
                                            Point calculatedXY = CalcXYCoord(coords[l]);
                                            NodeXY node = J2735Factory.CreateNodeXY(calculatedXY.X, calculatedXY.Y, intersectionLaneWidth);
                                            con.AddChild(node);
                                        }
                                        for (int l = 0; l < remainingNodeNum - 1; l++)
                                        {
                                            Point calculatedXY = CalcXYCoord(coords[coords.Count - 2]);
                                            NodeXY node = J2735Factory.CreateNodeXY(calculatedXY.X, calculatedXY.Y, intersectionLaneWidth);
                                            con.AddChild(node);
                                        }
                                        Point crosswalkLastNode = CalcXYCoord(coords.Last());
                                        NodeXY nodeWrapper = J2735Factory.CreateNodeXY(crosswalkLastNode.X, crosswalkLastNode.Y, intersectionLaneWidth);
                                        con.AddChild(nodeWrapper);
                                        NodeSetXY nodeSet = con.nodeList.Item as NodeSetXY;
                                        // The control point is taken from nodes 0, 3, 6 and the
                                        // last node, which exist only because of the padding to
                                        // 10.
                                        con.ControlPoint = BezierCalculationUtility.PointFromIntersection(nodeSet.NodeXY[0].Coordinates, nodeSet.NodeXY[ConnectionTrajectoryaddGrpC.FIRST_MIDDLE_NODE_INDEX].Coordinates, nodeSet.NodeXY[ConnectionTrajectoryaddGrpC.SECOND_MIDDLE_NODE_INDEX].Coordinates, nodeSet.NodeXY.Last().Coordinates);
                                    }
                                    // set maneuver
                                    string convertObjectToString = JsonConvert.SerializeObject(maneuver);
                                    List<GetConnectsToValueObject> valueObjs = JsonConvert.DeserializeObject<List<GetConnectsToValueObject>>(convertObjectToString);
                                    if (valueObjs != null)
                                    {
                                        con.connectingLane.maneuver = valueObjs.FirstOrDefault(m => string.Equals(m.ConnectsTo, connectsFromId))?.Value;
                                    }
                                    fromLane.AddChild(con);
                                }
                                // Only the first matching connectsFrom entry of each lane is used.
                                break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Creat WaitingArea according to OCIT map data specification
        /// </summary>
        /// <param name="laneID">lane id</param>
        /// <param name="name">lane name</param>
        /// <param name="position1">Nmode position</param>
        /// <param name="position2">Nmode position</param>
        /// <param name="laneWidth">lane width</param>
        /// <param name="shareWith">lane name</param>
        /// <returns>GenericLane waiting area</returns>
        private GenericLane CreateWaitingArea(byte laneID, string name, IPosition position1, IPosition position2, double laneWidth, string shareWith)
        {
            Point firstPoint = CalcXYCoord(position1);
            Point secondPoint = CalcXYCoord(position2);
            var length = CalcDistance(firstPoint, secondPoint);
            // Extends the first point 100 cm away from the second point, outward along the
            // segment, e.g. first at (0,0) and second at (0,300) gives (0,-100). Two equal points
            // give length 0 and NaN coordinates.
            Point thirdPoint = new Point((firstPoint.X - secondPoint.X) * DEFAULT_WAIT_AREA_LENGTH / length + firstPoint.X, (firstPoint.Y - secondPoint.Y) * DEFAULT_WAIT_AREA_LENGTH / length + firstPoint.Y);

            // Both connection flags are set to true without checking any actual connection.
            GenericLane waitingArea = J2735Factory.CreateGenericLane(laneID, name, true, true, ItemChoiceType.crosswalk, shareWith);
            waitingArea.AddChild(J2735Factory.CreateNodeXY(firstPoint.X, firstPoint.Y, laneWidth));
            waitingArea.AddChild(J2735Factory.CreateNodeXY(thirdPoint.X, thirdPoint.Y, laneWidth));
            return waitingArea;
        }
        /// <summary>
        /// Create a connection with the necessary information from a GeoJSON ReferenceLine
        /// </summary>
        /// <param name="refLineProp">properties of the GeoJSON ReferenceLine</param>
        /// <param name="sgNumberCollection">Primary and/or secondary signal group number</param>
        /// <param name="desLaneFeatureId">The destination lane's id in geojson file</param>
        /// <returns></returns>
        /// <exception cref="Exception">throws when geoJSON file has wrong format, or some specified fields are not found</exception>
        private Connection CreateConnectionFromGeoJson(IDictionary<string, object> refLineProp, List<byte> sgNumberCollection, string desLaneFeatureId)
        {
            refLineProp.TryGetValue(PROPERTY_NR_KEY, out object refLineNrObj);
            // Throws KeyNotFoundException if the destination lane id was never imported.
            GenericLane desLane = lanes[desLaneFeatureId];
            Connection con = J2735Factory.CreateConnection(desLane);
            // The connection id is the ReferenceLine's nr, defaulting to 0 if it is absent.
            con.ConnectionID = Convert.ToByte(refLineNrObj);
            if (sgNumberCollection != null)//set signal group
            {
                if (sgNumberCollection.Count == 1) // primary signal group
                {
                    con.SignalGroup = sgNumberCollection[0];
                }
                else if (sgNumberCollection.Count > 1) // primary and secondary signal group
                {
                    con.SignalGroup = sgNumberCollection[0];
                    con.SecondarySignalGroup = sgNumberCollection[1];
                }
            }

            return con;
        }
        /// <summary>
        /// Import Approach and add them to the OCIT intersection
        /// </summary>
        /// <param name="intersection"></param>
        /// <param name="geometryObject">Feature geometry</param>
        private void ImportApproach(IntersectionGeometry intersection, IGeometryObject geometryObject, IDictionary<string, object> properties)
        {
            if (!(geometryObject.Type == GeoJSONObjectType.LineString))
            {
                throw new InvalidGeoJsonException(string.Format("Expecting LineString GeometryObject Type, got {0}", geometryObject.Type));
            }
            LineString geoLine = geometryObject as LineString;
            ReadOnlyCollection<IPosition> coords = geoLine.Coordinates;
            // The two diagonal corners from the leg line are completed into an axis-aligned
            // lat/lon rectangle: corner, mixed corner, opposite corner, mixed corner.
            Point thirdPointInXY = CalcXYCoord(coords[0]);
            Point fourthPointInXY = CalcXYCoord(new Position(coords[1].Latitude, coords[0].Longitude));
            Point firstPointInXY = CalcXYCoord(coords[1]);
            Point secondPointInXY = CalcXYCoord(new Position(coords[0].Latitude, coords[1].Longitude));
            // These XY values were computed before this check, so they need a reference point set
            // by an earlier feature, or refPointCoord is null and CalcXYCoord throws.
            if (refPoint == null)
                ImportRefPoint(coords[0], intersection);
            properties.TryGetValue(PROPERTY_NR_KEY, out object nr);
            Approach approach = J2735Factory.CreateApproach(Convert.ToByte(nr));
            // Dividing by CENTIMETER turns the polygon corners from cm into metres.
            approach.PolygonPoints.Add(new Point(thirdPointInXY.X / CENTIMETER, thirdPointInXY.Y / CENTIMETER));
            approach.PolygonPoints.Add(new Point(fourthPointInXY.X / CENTIMETER, fourthPointInXY.Y / CENTIMETER));
            approach.PolygonPoints.Add(new Point(firstPointInXY.X / CENTIMETER, firstPointInXY.Y / CENTIMETER));
            approach.PolygonPoints.Add(new Point(secondPointInXY.X / CENTIMETER, secondPointInXY.Y / CENTIMETER));
            intersection.AddChild(approach);
        }
        
        /// <summary>
        /// calculate the X Y coordinates from longitude and latitude of GeoJSON
        /// </summary>
        /// <param name="coordinate">IPosition from geoJSON file</param>
        /// <returns>Point coordinates with cm as unit</returns>
        private Point CalcXYCoord(IPosition coordinate)
        {
            /*
             * The simplest method is to calculate a point connected with the fist point that locates within a small square area.
             * The error caused by the Longitude distance decreasing along the latitude is ignorable, 
             * because we can just consider that the points locate in a small area.
             */
            //Calculate distance of 2 longitude on the same latitude
            double horizonDistance = GetDistanceBetweenLons(coordinate.Latitude, refPointCoord.Longitude, coordinate.Longitude);
            // A positive longitude difference of up to 180 degrees counts as east (+X); every
            // other difference counts as west.
            double longDelta = coordinate.Longitude - refPointCoord.Longitude;  //The longitude difference between 2 points
            if (!(longDelta >= 0 && longDelta <= 180))
                horizonDistance = -horizonDistance;                             //change the horizonDistance direction if necessary
            //Calculate distance of 2 latitude, it's directly proportional to the Latitude difference
            double verticalDistance = GetDistanceBetweenLats(refPointCoord.Latitude, coordinate.Latitude);
            // Y grows northwards, matching latitude.
            if (refPointCoord.Latitude > coordinate.Latitude)                   //change the verticalDistance direction if necessary
                verticalDistance = -verticalDistance;
            return new Point(horizonDistance, verticalDistance);
        }

        /// <summary>
        /// Calculate the distance of 2 points
        /// </summary>
        /// <param name="point0"></param>
        /// <param name="point1"></param>
        /// <returns>Distance of 2 points</returns>
        private double CalcDistance (Point point0, Point point1)
        {
            return Math.Sqrt((point1.X - point0.X) * (point1.X - point0.X) + (point1.Y-point0.Y)*((point1.Y - point0.Y)));
        }
        #region haversine
        private static double GetDistanceBetweenLons(double lat, double lon1, double lon2)
        {
            /*
             * http://onlinelibrary.wiley.com/doi/10.1111/tgis.12196/full
             */

            double lonDistance = EARTH_RADIUS * Math.Cos(DegreeToRadian(lat)) * 2 * Math.PI;
            // The whole circle of latitude is scaled per degree and returned in cm; at latitude 0
            // one degree is about 11,131,949 cm. The % 180 keeps the span below 180 degrees.
            return lonDistance / 360 * (Math.Abs(lon2 - lon1) % 180) * CENTIMETER;
        }

        private static double GetDistanceBetweenLats(double lat1, double lat2)
        {
            // A fixed metres-per-degree value, ignoring the Earth's flattening; result is in cm,
            // so 0.001 degree gives about 11,132 cm.
            return DISTANCE_PER_LAT * Math.Abs(lat2 - lat1) * CENTIMETER;
        }

        /// <summary>
        /// Get the radian number of the given degree
        /// </summary>
        /// <param name="degree"></param>
        /// <returns>Radian number</returns>
        private static double DegreeToRadian(double degree)
        {
            return degree * (Math.PI / 180.0);
        }
        #endregion
    }

    /// <summary>
    /// Internal to the library; callers outside the assembly can only catch it as Exception.
    /// </summary>
    [Serializable]
    class InvalidGeoJsonException : Exception
    {
        public InvalidGeoJsonException()
        {
        }

        public InvalidGeoJsonException(string message) : base(message)
        {
        }

        public InvalidGeoJsonException(string message, Exception innerException) : base(message, innerException)
        {
        }

        /// <summary>
        /// The serialization constructor lets the exception cross remoting or AppDomain boundaries.
        /// </summary>
        protected InvalidGeoJsonException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}

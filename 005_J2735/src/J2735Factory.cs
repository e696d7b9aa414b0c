/*
 * Builds J2735 map objects whose lists are empty arrays and whose sub-objects are defaults rather
 * than nulls, and restores that shape on a topology after loading. The Create methods hand back
 * objects that callers can enumerate without null checks. ReinitializeTopology takes a loaded
 * IntersectionGeometry or RoadSegment, fills missing containers, sets the Parent back-references
 * of the reference point, lanes, approaches, nodes and connections, and then calls
 * RestoreConnections to relink each connection to its downstream lane and trajectory. That
 * relinking runs last because it reads each lane's connectsTo and regional SEQUENCE arrays and
 * each connection's nodeList, which the earlier Reinitialize calls fill in when they are missing.
 */
namespace J2735
{
    using System;
    using System.Collections.Generic;
    using System.Windows;
    using Common;
    using Common.Collection;
    using Exceptions;
    using Siemens;

    public static class J2735Factory
    {
        #region Common

        public static MessageFrame CreateMessageFrame(MapData mapData)
        {
            var value = new MessageFrameValue { Item = mapData };
            // The message id is fixed at 18 whatever the contents of the MapData, and the MapData
            // object is referenced by the frame, not copied.
            var obj = new MessageFrame { messageId = 18, value = value };
            return obj;
        }
        
        public static MapData CreateMapData()
        {
            var mapData = new MapData();

            return mapData;

        }

        public static IntersectionGeometry CreateIntersectionGeometry()
        {
            var obj = new IntersectionGeometry
            {
                name = Common.Properties.Resources.Intersection, 
                id = CreateIntersectionReferenceID(), 
                LaneSet = new LaneList(), 
                ApproachSet = new ApproachList(),
                regional = new IntersectionGeometryRegional()
            };
            // Zero-length arrays instead of nulls let ReinitializeTopology and other code walk
            // LaneSet and ApproachSet straight away.
            obj.LaneSet.BackArray = new GenericLane[0];
            obj.ApproachSet.BackArray = new Approach[0];
            return obj;
        }

        public static IntersectionReferenceID CreateIntersectionReferenceID()
        {
            return new IntersectionReferenceID();
        }

        public static RoadSegment CreateRoadSegment()
        {
            var obj = new RoadSegment
            {
                name = Common.Properties.Resources.RoadSegment,
                id = CreateRoadSegmentReferenceID(),
                LaneSet = new RoadLaneSetList(),
                ApproachSet = new ApproachList(),
                regional = new RoadSegmentRegional()
            };
            obj.LaneSet.BackArray = new GenericLane[0];
            obj.ApproachSet.BackArray = new Approach[0];
            return obj;
        }

        /// <summary>
        /// Shares, rather than copies, the intersection's lane array and ApproachSet, so a later
        /// change to one topology's lanes shows in the other. A null intersection gives a segment
        /// with only an empty id and lane set; a non-null one must have non-null id and LaneSet.
        /// </summary>
        public static RoadSegment ConvertToRoadSegment(IntersectionGeometry intersection)
        {
            var obj = new RoadSegment
            {
                id = CreateRoadSegmentReferenceID(),
                LaneSet = new RoadLaneSetList()
            };
            if (intersection != null)
            {
                obj.Name = intersection.Name;
                obj.id.region = intersection.id.region;
                // regionSpecified is copied together with region so the optional region is written
                // by XmlSerializer only if the intersection had one.
                obj.id.regionSpecified = intersection.id.regionSpecified;
                obj.id.id = intersection.id.id;
                obj.revision = intersection.revision;
                obj.refPoint = intersection.refPoint;
                obj.laneWidth = intersection.laneWidth;
                obj.speedLimits = intersection.speedLimits;
                obj.LaneSet.BackArray = intersection.LaneSet.BackArray;
                obj.ApproachSet = intersection.ApproachSet;
                obj.MapType = intersection.MapType;
            }
            return obj;
        }

        public static RoadSegmentReferenceID CreateRoadSegmentReferenceID()
        {
            return new RoadSegmentReferenceID();
        }

        public static Position3D CreatePosition3D(int lat, int lon, int elevation)
        {
            // Builds on the two-argument overload; setting elevationSpecified is what makes
            // XmlSerializer write the elevation, which the other overload leaves out.
            var pos3D = CreatePosition3D(lat, lon);
            pos3D.elevation = elevation;
            pos3D.elevationSpecified = true;
            return pos3D;
        }

        public static Position3D CreatePosition3D(int lat, int lon)
        {
            var pos3D = new Position3D { Latitude = lat, Longitude = lon };
            return pos3D;
        }
        #endregion

        #region Lane-related

        /// <summary>
        /// Create a generic lane:
        /// 1. default type: vehicle;
        /// 2. default sharedWith: no shared mode;
        /// 3. empty node list;
        /// 4. empty connectsTo list;
        /// 5. other optional fields set to null.
        /// </summary>
        /// <param name="laneID">LaneID</param>
        /// <param name="ingress">Is authorized to enter lane by crossing stop line</param>
        /// <param name="egress">Is authorized to exit lane by crossing stop line</param>
        /// <returns></returns>
        public static GenericLane CreateGenericLane(byte laneID, bool ingress, bool egress)
        {
            // Delegates with no name, vehicle lane type and a null sharedWith.
            return CreateGenericLane(laneID, null, ingress, egress, ItemChoiceType.vehicle, null);
        }

        public static GenericLane CreateGenericLane(
            byte laneID, string name,
            bool ingress, bool egress, 
            ItemChoiceType laneType, 
            string sharedWith)
        {
            var lane = new GenericLane();

            lane.laneID = laneID;
            lane.name = name;

            lane.laneAttributes = new LaneAttributes();
            // directionalUse is a two-character bit string, ingress first and then egress; for
            // example, ingress true and egress false gives "10".
            var directionalUse = new char[] { ingress ? '1' : '0', egress ? '1' : '0' };
            lane.laneAttributes.directionalUse = new string(directionalUse);
            lane.laneAttributes.sharedWith = sharedWith;
            lane.laneAttributes.laneType = new LaneTypeAttributes();
            lane.laneAttributes.LaneType = laneType;

            lane.nodeList = new NodeListXY();
            var nodeSet = new NodeSetXY();
            // The lane starts with a node set that has zero nodes, so Reinitialize(GenericLane)
            // and the node loop there find a usable array.
            nodeSet.NodeXY = new NodeXY[0];
            lane.nodeList.Item = nodeSet;

            lane.regional = new GenericLaneRegional();

            lane.connectsTo = new ConnectsToList();
            // An empty connection array, so RestoreConnections can enumerate connectsTo.Connection
            // without a null check.
            lane.connectsTo.Connection = new Connection[0];

            return lane;
        }

        public static NodeXY CreateNodeXY(double xCoordinate, double yCoordinate, double width)
        {
            
            var obj = new NodeXY();
            // The delta starts as the 32-bit form. CreateOptimizedNodeXYDelta can pick a narrower
            // encoding for given offsets.
            var delta = new NodeXY32b();
            obj.delta = new NodeOffsetPointXY();
            obj.delta.Item = delta;

            obj.attributes = new NodeAttributeSetXY();

            obj.Coordinates = new Point(xCoordinate, yCoordinate);
            obj.Width = width;

            obj.attributes.data = new LaneDataAttributeList();
            obj.attributes.data.speedLimits = new SpeedLimitList();
            // The speed-limit list starts empty instead of null.
            obj.attributes.data.speedLimits.RegulatorySpeedLimit = new RegulatorySpeedLimit[0];

            return obj;
        }

        /// <summary>
        /// Picks the narrowest delta type whose MIN..MAX range holds both x and y, trying 20b, 22b,
        /// 24b, 26b and 28b in that order. The wider of the two values decides: if x fits 20b but y
        /// fits only 24b, the result is NodeXY24b.
        /// </summary>
        public static INodeXYDelta CreateOptimizedNodeXYDelta(int x, int y)
        {
            INodeXYDelta coded = null;
            if (x >= NodeXY20b.MIN && x <= NodeXY20b.MAX && y >= NodeXY20b.MIN && y <= NodeXY20b.MAX)
            {
                coded = new NodeXY20b();
            }
            else if (x >= NodeXY22b.MIN && x <= NodeXY22b.MAX && y >= NodeXY22b.MIN && y <= NodeXY22b.MAX)
            {
                coded = new NodeXY22b();
            }
            else if (x >= NodeXY24b.MIN && x <= NodeXY24b.MAX && y >= NodeXY24b.MIN && y <= NodeXY24b.MAX)
            {
                coded = new NodeXY24b();
            }
            else if (x >= NodeXY26b.MIN && x <= NodeXY26b.MAX && y >= NodeXY26b.MIN && y <= NodeXY26b.MAX)
            {
                coded = new NodeXY26b();
            }
            else if (x >= NodeXY28b.MIN && x <= NodeXY28b.MAX && y >= NodeXY28b.MIN && y <= NodeXY28b.MAX)
            {
                coded = new NodeXY28b();
            }
            // By default create 32b delta.
            else 
            {
                // Values outside every narrower range fall through to the 32-bit form, which is
                // not range-checked here.
                coded = new NodeXY32b();
            }

            coded.X = x;
            coded.Y = y;
            return coded;
        }

        #endregion

        #region Connection

        /// <summary>
        /// Create a new connection between two lanes.
        /// </summary>
        /// <param name="desLane">The downstream lane.</param>
        /// <returns>The new connection object with default values.</returns>
        public static Connection CreateConnection(GenericLane desLane)
        {
            // DesLane is the in-memory link to the downstream lane. After loading,
            // RestoreConnections rebuilds it from connectingLane.lane, which the DesLane setter
            // sets to the downstream lane's id here.
            return new Connection
            {
                connectingLane = new ConnectingLane(),
                DesLane = desLane,
                remoteIntersection = null,
                Restrictions = new CloneableList<RestrictionUserType>(),
                StaticRegulations = TrafficStreamFactory.CreateTrafficStreamStaticRegulations(TrafficStreamSignName.Unavailable),
            };
        }

        /// <summary>
        /// A connection to a lane of another intersection gets no DesLane. connectingLane.lane is
        /// the lane id in the remote intersection, and RestoreConnections never matches it against
        /// local lanes because remoteIntersection is set.
        /// </summary>
        public static Connection CreateRemoteConnection(
            byte connectionId,
            ushort? region,
            ushort intersectionId,
            byte remoteLaneId)
        {
            // A null region becomes 0 with regionSpecified false, so the region is left out when
            // serialized.
            return new Connection
            {
                ConnectionID = connectionId,
                connectingLane = new ConnectingLane { lane = remoteLaneId },
                remoteIntersection = new IntersectionReferenceID { region = region.HasValue ? region.Value : (ushort)0, regionSpecified = region.HasValue, id = intersectionId },
                Restrictions = new CloneableList<RestrictionUserType>(),
                StaticRegulations = TrafficStreamFactory.CreateTrafficStreamStaticRegulations(TrafficStreamSignName.Unavailable),
            };
        }


        /// <summary>
        /// Create a restriction class assignment with empty user list.
        /// </summary>
        /// <param name="id">Unique class-ID</param>
        /// <returns>An instance of RestrictionClassAssignment with empty usert list.</returns>
        public static RestrictionClassAssignment CreateRestrictionClassAssignment(byte id)
        {
            // The class starts with no users.
            return new RestrictionClassAssignment
            {
                id = id,
                users = CreateRestrictionUserTypeList()
            };
        }

        /// <summary>
        /// Create a restriction user type list with empty user list.
        /// </summary>
        /// <returns></returns>
        private static RestrictionUserTypeList CreateRestrictionUserTypeList()
        {
            var obj = new RestrictionUserTypeList
            {
                RestrictionUserType = new RestrictionUserType[0]
            };
            return obj;
        }

        /// <summary>
        /// Create a restriction user type with default value "none".
        /// </summary>
        /// <returns></returns>
        public static RestrictionUserType CreateRestrictionUserType()
        {
            var obj = new RestrictionUserType { Item = RestrictionAppliesTo.none };
            return obj;
        }
        #endregion

        #region LocationPlan
        /// <summary>
        /// Only filename, width and height are checked: a null filename throws
        /// ArgumentNullException, and a zero or negative width or height throws
        /// ArgumentOutOfRangeException. Position and rotation are taken as given.
        /// </summary>
        public static LocationPlan CreateLocationPlan(string filename, double x, double y, double width, double height, double rotation)
        {
            if (filename == null)
                throw new ArgumentNullException();

            if (width <= 0 || height <= 0)
                throw new ArgumentOutOfRangeException("width and height must be positive");

            var obj = new LocationPlan
            {
                Filename = filename,
                X = x,
                Y = y,
                Width = width,
                Height = height,
                Rotation = rotation
            };
            return obj;
        }
        #endregion LocationPlan

        #region SpeedLimit
        public static RegulatorySpeedLimit CreateRegulatorySpeedLimit()
        {
            // The default limit is speed 0 with type unknown; Item holds a placeholder object
            // rather than null.
            return new RegulatorySpeedLimit
            {
                speed = 0,
                type = new SpeedLimitType { ItemElementName = SpeedLimitTypeName.unknown, Item = new object() }
            };
        }

        public static NodeAttributeXY CreateNodeAttributeXY()
        {
            return new NodeAttributeXY { ItemElementName = NodeAttributeXYName.reserved, Item = new object() };
        }

        public static SegmentAttributeXY CreateSegmentAttributeXY()
        {
            return new SegmentAttributeXY { ItemElementName = SegmentAttributeXYName.reserved, Item = new object() };
        }

        public static RegulatorySpeedLimit CreateRegulatorySpeedLimit(ushort velocity, SpeedLimitType type)
        {
            // A non-null type is required. When its Item is null, the caller's SpeedLimitType is
            // changed in place, and that same object is then shared by the returned limit.
            if (type.Item == null)
            {
                // init with a Object if user doesn't specify a Value
                type.Item = new object();
            }

            return new RegulatorySpeedLimit
            {
                speed = velocity,
                type = type
            };
        }
        #endregion SpeedLimit

        /// <summary>
        /// Repairs a loaded topology in a fixed order: first the topology's own containers, then
        /// the Parent links and contents of lanes and approaches, and then the connections, which
        /// need every lane prepared first. A null topology or any other AbstractTopology subtype
        /// throws InvalidTopologyException.
        /// </summary>
        public static void ReinitializeTopology(AbstractTopology topology)
        {
            var intersection = topology as IntersectionGeometry;
            if (intersection != null)
            {
                Reinitialize(intersection);
            }
            else
            {
                var road = topology as RoadSegment;
                if (road != null)
                {
                    Reinitialize(road);
                }
                else
                {
                    throw new InvalidTopologyException(string.Format("Unexpected topology {0}", topology));
                }
            }

            if (topology.RefPoint != null)
                topology.RefPoint.Parent = topology;

            // LaneSet.BackArray and ApproachSet.BackArray cannot be null here, because the
            // Reinitialize call above replaced nulls with empty arrays.
            foreach (var lane in topology.LaneSet.BackArray)
            {
                lane.Parent = topology;
                Reinitialize(lane);
            }
            foreach (var approach in topology.ApproachSet.BackArray)
            {
                approach.Parent = topology;
                Reinitialize(approach);
            }

            // Runs only after every lane has been reinitialized, because a connection may point to
            // a lane that comes later in the array.
            RestoreConnections(topology.LaneSet.BackArray);
        }

        public static void Reinitialize(Approach approach)
        {
            // A null approach is ignored; apart from that, only a missing PolygonPoints list is
            // filled in.
            if (approach == null) return;

            if (approach.PolygonPoints == null)
                approach.PolygonPoints = new List<Point>();
        }

        /// <summary>
        /// Initializes lane node points (if any),
        /// recursively re-initializes a node's data attributes (if any) and the node's connections (if any).
        /// </summary>
        /// <param name="lane"></param>
        public static void Reinitialize(GenericLane lane)
        {
            // A null lane is ignored. Each step fills a part only if it is null, so calling this
            // again on a prepared lane changes nothing.
            if (lane == null) return;

            if (lane.nodeList == null)
                lane.nodeList = new NodeListXY();

            if (lane.nodeList.Item == null)
                lane.nodeList.Item = new NodeSetXY();

            // A nodeList holding a choice other than NodeSetXY is left as it is, and its nodes get
            // no Parent or attribute repair below.
            var nodeXYSet = lane.nodeList.Item as NodeSetXY;
            if (nodeXYSet != null)
            {
                if (nodeXYSet.NodeXY == null)
                    nodeXYSet.NodeXY = new NodeXY[0];
            }

            if (lane.connectsTo == null)
                lane.connectsTo = new ConnectsToList();

            if (lane.regional == null)
                lane.regional = new GenericLaneRegional();

            // Must come before the connection loop below, which would throw on a null Connection
            // array.
            Reinitialize(lane.connectsTo);

            // A non-null SEQUENCE is needed later by RestoreTrajectory, which searches it.
            if (lane.regional.SEQUENCE == null)
                lane.regional.SEQUENCE = new GenericLaneRegionalSEQUENCE[0];

            var nodes = lane.nodeList.Item as NodeSetXY;
            if (nodes != null)
            {
                for (var i = 0; i < nodes.NodeXY.Length; i++)
                {
                    var node = nodes.NodeXY[i];
                    node.Parent = lane;
                    Reinitialize(node);
                }
            }

            foreach (var conn in lane.connectsTo.Connection)
            {
                conn.Parent = lane;
                Reinitialize(conn);
            }
        }

        private static void Reinitialize(ConnectsToList connectsTo)
        {
            if (connectsTo.Connection == null)
                connectsTo.Connection = new Connection[0];
        }

        /// <summary>
        /// The node must not be null. Only its attribute set is filled in.
        /// </summary>
        public static void Reinitialize(NodeXY node)
        {
            if (node.attributes == null)
                node.attributes = new NodeAttributeSetXY();
        }

        /// <summary>
        /// This should be used after serialize/deserialize operations.
        /// </summary>
        /// <param name="conn"></param>
        public static void Reinitialize(Connection conn)
        {
            // Missing regulations and a missing sign default to Unavailable, as in
            // CreateConnection.
            if (conn.StaticRegulations == null)
                conn.StaticRegulations = TrafficStreamFactory.CreateTrafficStreamStaticRegulations(TrafficStreamSignName.Unavailable);

            if (conn.StaticRegulations.sign == null)
                conn.StaticRegulations.sign = TrafficStreamFactory.CreateTrafficStreamSign(TrafficStreamSignName.Unavailable);

            // A connection without a nodeList gets one holding an empty NodeSetXY.
            // RestoreTrajectory later sets nodeList.Item, so nodeList must exist before it runs.
            if (conn.nodeList == null)
            {
                conn.nodeList = new NodeListXY();
                conn.nodeList.Item = new NodeSetXY();
            }
        }

        /// <summary>
        /// This should be used after adding a verticesNode or after serialize/deserialize operations.
        /// </summary>
        /// <param name="intersection"></param>
        private static void Reinitialize(IntersectionGeometry intersection)
        {
            // Only fills null parts and keeps existing values, so it is safe to repeat. The
            // RoadSegment overload below does the same for a segment's own container types.
            if (intersection == null) return;

            if (intersection.id == null)
                intersection.id = CreateIntersectionReferenceID();

            if (intersection.LaneSet == null)
                intersection.LaneSet = new LaneList();

            if (intersection.LaneSet.BackArray == null)
                intersection.LaneSet.BackArray = new GenericLane[0];

            if (intersection.SpeedLimits == null)
                intersection.SpeedLimits = new SpeedLimitList();

            if (intersection.SpeedLimits.RegulatorySpeedLimit == null)
                intersection.SpeedLimits.RegulatorySpeedLimit = new RegulatorySpeedLimit[0];

            // ApproachSet is optional element
            if (intersection.ApproachSet == null)
                intersection.ApproachSet = new ApproachList();

            if (intersection.ApproachSet.BackArray == null)
                intersection.ApproachSet.BackArray = new Approach[0];

            if (intersection.regional == null)
                intersection.regional = new IntersectionGeometryRegional();
        }

        private static void Reinitialize(RoadSegment roadSegment)
        {
            if (roadSegment == null) return;

            if (roadSegment.id == null)
                roadSegment.id = CreateRoadSegmentReferenceID();

            if (roadSegment.LaneSet == null)
                roadSegment.LaneSet = new RoadLaneSetList();

            if (roadSegment.LaneSet.BackArray == null)
                roadSegment.LaneSet.BackArray = new GenericLane[0];

            if (roadSegment.SpeedLimits == null)
                roadSegment.SpeedLimits = new SpeedLimitList();

            if (roadSegment.SpeedLimits.RegulatorySpeedLimit == null)
                roadSegment.SpeedLimits.RegulatorySpeedLimit = new RegulatorySpeedLimit[0];

            // ApproachSet is optional element
            if (roadSegment.ApproachSet == null)
                roadSegment.ApproachSet = new ApproachList();

            if (roadSegment.ApproachSet.BackArray == null)
                roadSegment.ApproachSet.BackArray = new Approach[0];

            if (roadSegment.regional == null)
                roadSegment.regional = new RoadSegmentRegional();
        }

        /// <summary>
        /// Reconstructs all connections (by filling in the central lane information for 
        /// all reserved downstream lane).
        /// </summary>
        private static void RestoreConnections(GenericLane[] laneArr)
        {
            // Reconstruct all 'DesLane's.
            foreach (var upstreamLane in laneArr)
            {
                // Checks every connection of every lane against the whole lane array, so the work
                // grows with lanes times connections times lanes.
                foreach (var conn in upstreamLane.connectsTo.Connection)
                {
                    // The first lane whose laneID matches wins, so with duplicate lane ids a
                    // connection links to the earliest one in the array.
                    foreach (var centralLane in laneArr)
                    {
                        // A remote connection's lane id belongs to the other intersection.
                        if (conn.remoteIntersection == null && centralLane.laneID == conn.connectingLane.lane)
                        {
                            conn.DesLane = centralLane;
                            break;
                        }
                    }
                    // Runs for every connection, remote ones included, whether or not a DesLane
                    // was found.
                    RestoreTrajectory(upstreamLane, conn);
                }
            }
        }

        /// <summary>
        /// Joins a loaded or imported connection with its trajectory: files and exports keep it as
        /// the lane's regional ConnectionTrajectory-addGrpC entry with the connection's id, and the
        /// editor draws the connection's nodeList, so both must share one node set. An entry that
        /// another connection of the lane has taken is skipped; without an entry in the lane the
        /// connection keeps its own (the copy saved with it).
        /// </summary>
        private static void RestoreTrajectory(GenericLane lane, Connection conn)
        {
            // Chooses the trajectory entry in three steps. First it takes the entry the connection
            // already references, if the lane still holds it. Next it takes the first lane entry
            // with the connection's id that no connection of the lane has claimed. Last it falls
            // back to the connection's own entry. Example: the lane has entries A and B, both with
            // id 1, and two connections with id 1 that reference neither; the first connection
            // gets A, and the second finds A claimed and gets B.
            var sequences = lane.regional.SEQUENCE;
            var sequence = Array.Find(sequences, s => s == conn.GenericLaneRegionalSEQUENCE)
                ?? Array.Find(sequences, s => s.regExtValue?.Item?.connectionID == conn.ConnectionID
                    && !Array.Exists(lane.connectsTo.Connection, c => c.GenericLaneRegionalSEQUENCE == s))
                ?? conn.GenericLaneRegionalSEQUENCE;
            // With no entry or no nodes, the connection keeps the nodeList given by
            // Reinitialize(Connection).
            var nodes = sequence?.regExtValue?.Item?.nodes;
            if (nodes == null)
                return;
            if (nodes.NodeXY == null)
                nodes.NodeXY = new NodeXY[0];
            // The id is rewritten so the entry matches its connection even when it came from the
            // connection's own copy.
            sequence.regExtValue.Item.connectionID = conn.ConnectionID;
            conn.GenericLaneRegionalSEQUENCE = sequence;
            // From here the connection's drawn nodes and the saved trajectory are the same node
            // set, so editing one changes the other.
            conn.nodeList.Item = nodes;
        }

        public static Approach CreateApproach(byte approachID)
        {
            // Only the id is set.
            return new Approach { ApproachID = approachID };
        }
    }
}

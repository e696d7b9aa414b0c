/*
 * Merges one lane of an imported GeoJSON intersection into the current topology lane with the same
 * lane ID, in two passes driven by TopologyComparer. The text pass (CompareLaneAndGenerateText,
 * which first calls AreLanesPropertiesChanged) describes the differences. It also records which
 * connections match and queues unmatched connections in the static add and remove lists. The apply
 * pass (CompareLaneAndApplyChange) copies lane attributes and matched connection changes into the
 * current lane, then applies the queued lists. All state is static and shared across lanes until
 * ResetData clears it, so the text pass has to run first.
 */
using J2735;
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Collection;
using Common.Properties;
using J2735.Models;

namespace IntersectionEditor.Comparer
{
    public static class LaneComparer
    {
        /// <summary>
        /// Current-topology connections with no same-key GeoJSON counterpart, queued by
        /// CompareLaneAndGenerateText and detached by CompareConnectionCollectionAndApplyChange.
        /// </summary>
        public static List<Connection> connectionToRemoveCollection = new List<Connection>();
        /// <summary>
        /// GeoJSON connections with no same-key counterpart in the current lane; their Parent still
        /// points at the GeoJSON lane until they are applied.
        /// </summary>
        public static List<Connection> connectionToAddCollection = new List<Connection>();
        /// <summary>
        /// (lane ID, connecting lane) keys of connections found in both lanes by
        /// AreLanesPropertiesChanged. Entries build up over every compared lane and are added again
        /// if a pair is compared twice; only ResetData empties the list.
        /// </summary>
        public static List<Tuple<byte, byte>> duplicatedConnectionIDTuple = new List<Tuple<byte, byte>>();
        /// <summary>
        /// Current topology lanes that queued connections are matched to by lane ID. It has to be
        /// assigned before non-empty queues are applied, because FirstOrDefault on a null array
        /// throws; ResetData sets it back to null.
        /// </summary>
        public static GenericLane[] currentTopologyLaneArray;

        /// <summary>
        /// Copies the GeoJSON lane's ingress and egress paths, approaches and first-node width into
        /// the current lane. It hands each same-key connection pair to ConnectionComparer, then
        /// applies the queued connection lists.
        /// </summary>
        public static void CompareLaneAndApplyChange(GenericLane laneInGeoJSONIntersection, GenericLane laneInCurrentTopology)
        {
            if (laneInGeoJSONIntersection.laneAttributes.IngressPath != laneInCurrentTopology.laneAttributes.IngressPath)
            {
                laneInCurrentTopology.laneAttributes.IngressPath = laneInGeoJSONIntersection.laneAttributes.IngressPath;
            }

            if (laneInGeoJSONIntersection.laneAttributes.EgressPath != laneInCurrentTopology.laneAttributes.EgressPath)
            {
                laneInCurrentTopology.laneAttributes.EgressPath = laneInGeoJSONIntersection.laneAttributes.EgressPath;
            }

            if (laneInGeoJSONIntersection.IngressApproach != laneInCurrentTopology.IngressApproach)
            {
                laneInCurrentTopology.IngressApproach = laneInGeoJSONIntersection.IngressApproach;
            }

            if (laneInGeoJSONIntersection.EgressApproach != laneInCurrentTopology.EgressApproach)
            {
                laneInCurrentTopology.EgressApproach = laneInGeoJSONIntersection.EgressApproach;
            }

            // Both lanes are expected to hold a NodeSetXY with at least one node, since only the
            // first node's width is read; another node set type or an empty array makes this
            // access throw.
            NodeSetXY laneInGeoJSONIntersectionNodeList = laneInGeoJSONIntersection.nodeList.Item as NodeSetXY;
            NodeSetXY laneInCurrentTopologyNodeList = laneInCurrentTopology.nodeList.Item as NodeSetXY;
            if (laneInGeoJSONIntersectionNodeList.BackArray[0].Width != laneInCurrentTopologyNodeList.BackArray[0].Width)
            {
                laneInCurrentTopologyNodeList.BackArray[0].Width = laneInGeoJSONIntersectionNodeList.BackArray[0].Width;
            }

            // Two connections match when they lead to the same connecting lane and their parent
            // lanes share a lane ID. The inner loop does not stop at the first match, so several
            // current connections with one key are each updated.
            foreach (Connection connectionInGeoJSONLane in laneInGeoJSONIntersection.connectsTo.BackArray)
            {
                bool foundDuplicatedConnection = false;
                foreach (Connection connectionInCurrentLane in laneInCurrentTopology.connectsTo.BackArray)
                {
                    if (connectionInCurrentLane.connectingLane.lane == connectionInGeoJSONLane.connectingLane.lane && (connectionInCurrentLane.Parent as GenericLane).laneID == (connectionInGeoJSONLane.Parent as GenericLane).laneID)
                    {
                        ConnectionComparer.CompareConnectionAndApplyChange(connectionInGeoJSONLane, connectionInCurrentLane);
                        foundDuplicatedConnection = true;
                    }
                }

                if (foundDuplicatedConnection)
                {
                    continue;
                }
            }

            // This runs once for every matched lane, so the shared add and remove lists are
            // emptied once applied.
            CompareConnectionCollectionAndApplyChange();
            // The queues hold entries from every lane of the text pass, and targets are looked up
            // by lane ID rather than by the lane passed in. As a result, the first matched lane's
            // call applies all of them and later calls find empty lists.
            connectionToAddCollection.Clear();
            connectionToRemoveCollection.Clear();
        }

        /// <summary>
        /// Attaches each queued GeoJSON connection to, and detaches each queued current connection
        /// from, the lane in currentTopologyLaneArray whose lane ID equals the connection's parent
        /// lane ID. Entries with no such lane are skipped, and the lists are left for the caller to
        /// clear.
        /// </summary>
        public static void CompareConnectionCollectionAndApplyChange()
        {
            foreach (Connection connection in connectionToAddCollection)
            {
                GenericLane targetLane = currentTopologyLaneArray.FirstOrDefault(lane => lane.laneID == (connection.Parent as GenericLane).laneID);
                if (targetLane != null)
                {
                    // Moves the connection's Parent from the GeoJSON lane to the current lane
                    // before it is attached there.
                    connection.Parent = targetLane;
                    targetLane.AddChild(connection, -1);
                }
            }

            foreach (Connection connection in connectionToRemoveCollection)
            {
                GenericLane targetLane = currentTopologyLaneArray.FirstOrDefault(lane => lane.laneID == (connection.Parent as GenericLane).laneID);
                if (targetLane != null)
                {
                    // A removed connection already comes from the current topology, so this only
                    // sets Parent to the lane found for the same lane ID before detaching it.
                    connection.Parent = targetLane;
                    targetLane.RemoveChild(connection);
                }
            }
        }

        /// <summary>
        /// Compare two lanes from GeoJSON Intersection and Current Topology and generate a text describing their differences.
        /// </summary>
        public static string CompareLaneAndGenerateText(GenericLane laneInGeoJSONIntersection, GenericLane laneInCurrentTopology)
        {
            string notifyMessage = String.Empty;

            // An unchanged lane returns an empty string and queues nothing, so the caller's
            // concatenation adds nothing.
            if (!AreLanesPropertiesChanged(laneInGeoJSONIntersection, laneInCurrentTopology))
            {
                return notifyMessage;
            }

            // A header naming the lane ID comes first, then one line per changed attribute
            // carrying the GeoJSON value.
            notifyMessage = String.Format(Common.Properties.Resources.MergeImportGeoJSONLanePropertyChangeNotifyMessage, laneInGeoJSONIntersection.laneID);

            if (laneInGeoJSONIntersection.laneAttributes.IngressPath != laneInCurrentTopology.laneAttributes.IngressPath)
            {
                notifyMessage += String.Format(Common.Properties.Resources.MergeImportGeoJSONLaneIngressPathChangeMessage, laneInGeoJSONIntersection.laneAttributes.IngressPath);
            }

            if (laneInGeoJSONIntersection.laneAttributes.EgressPath != laneInCurrentTopology.laneAttributes.EgressPath)
            {
                notifyMessage += String.Format(Common.Properties.Resources.MergeImportGeoJSONLaneEgressPathChangeMessage, laneInGeoJSONIntersection.laneAttributes.EgressPath);
            }

            if (laneInGeoJSONIntersection.IngressApproach != laneInCurrentTopology.IngressApproach)
            {
                notifyMessage += String.Format(Common.Properties.Resources.MergeImportGeoJSONLaneIngressApproachChangeMessage, laneInGeoJSONIntersection.IngressApproach);
            }

            if (laneInGeoJSONIntersection.EgressApproach != laneInCurrentTopology.EgressApproach)
            {
                notifyMessage += String.Format(Common.Properties.Resources.MergeImportGeoJSONLaneEgressApproachChangeMessage, laneInGeoJSONIntersection.EgressApproach);
            }

            NodeSetXY laneInGeoJSONIntersectionNodeList = laneInGeoJSONIntersection.nodeList.Item as NodeSetXY;
            NodeSetXY laneInCurrentTopologyNodeList = laneInCurrentTopology.nodeList.Item as NodeSetXY;
            if (laneInGeoJSONIntersectionNodeList.BackArray[0].Width != laneInCurrentTopologyNodeList.BackArray[0].Width)
            {
                notifyMessage += String.Format(Common.Properties.Resources.MergeImportGeoJSONLaneWidthChangeMessage, laneInGeoJSONIntersectionNodeList.BackArray[0].Width);
            }

            // Matched GeoJSON connections contribute ConnectionComparer's text. Unmatched ones are
            // queued to add unless their key was recorded as matched in any lane since the last
            // ResetData.
            foreach (Connection connectionInGeoJSONLane in laneInGeoJSONIntersection.connectsTo.BackArray)
            {
                bool foundDuplicatedConnection = false;
                foreach (Connection connectionInCurrentLane in laneInCurrentTopology.connectsTo.BackArray)
                {
                    if (connectionInCurrentLane.connectingLane.lane == connectionInGeoJSONLane.connectingLane.lane && (connectionInCurrentLane.Parent as GenericLane).laneID == (connectionInGeoJSONLane.Parent as GenericLane).laneID)
                    {
                        notifyMessage += ConnectionComparer.CompareConnectionAndGenerateText(connectionInGeoJSONLane, connectionInCurrentLane, (connectionInCurrentLane.Parent as GenericLane).laneID, connectionInCurrentLane.connectingLane.lane);
                        foundDuplicatedConnection = true;
                    }
                }

                if (foundDuplicatedConnection)
                {
                    continue;
                }

                if (!duplicatedConnectionIDTuple.Any(element => element.Item1 == (connectionInGeoJSONLane.Parent as GenericLane).laneID && element.Item2 == connectionInGeoJSONLane.connectingLane.lane))
                {
                    connectionToAddCollection.Add(connectionInGeoJSONLane);
                    notifyMessage += String.Format(Common.Properties.Resources.MergeImportGeoJSONConnectionAddMessage, (connectionInGeoJSONLane.Parent as GenericLane).laneID, connectionInGeoJSONLane.connectingLane.lane, connectionInGeoJSONLane.connectionID);
                }
            }
            
            // Mirror of the loop above for removals. For example, GeoJSON lane 4 connecting to
            // lanes 7 and 9 against current lane 4 connecting to 7 and 8 records only (4, 7). Lane
            // 7 is compared, 9 is queued to add and 8 is queued to remove.
            foreach (Connection connectionInCurrentLane in laneInCurrentTopology.connectsTo.BackArray)
            {
                bool foundDuplicatedConnection = false;
                foreach (Connection connectionInGeoJSONLane in laneInGeoJSONIntersection.connectsTo.BackArray)
                {
                    if (connectionInCurrentLane.connectingLane.lane == connectionInGeoJSONLane.connectingLane.lane && (connectionInCurrentLane.Parent as GenericLane).laneID == (connectionInGeoJSONLane.Parent as GenericLane).laneID)
                    {
                        foundDuplicatedConnection = true;
                    }
                }

                if (foundDuplicatedConnection)
                {
                    continue;
                }

                if (!duplicatedConnectionIDTuple.Any(element => element.Item1 == (connectionInCurrentLane.Parent as GenericLane).laneID && element.Item2 == connectionInCurrentLane.connectingLane.lane))
                {
                    connectionToRemoveCollection.Add(connectionInCurrentLane);
                    notifyMessage += String.Format(Common.Properties.Resources.MergeImportGeoJSONConnectionRemoveMessage, (connectionInCurrentLane.Parent as GenericLane).laneID, connectionInCurrentLane.connectingLane.lane, connectionInCurrentLane.connectionID);
                }
            }

            // The trailing newline separates this lane's block from the next one in
            // TopologyComparer's accumulated message.
            notifyMessage += Environment.NewLine;
            return notifyMessage;
        }
        
        /// <summary>
        /// This method is used to check whether two lanes (one is from GeoJSON Intersection, the other one is from Current Topology) are different.
        /// </summary>
        public static bool AreLanesPropertiesChanged(GenericLane laneInGeoJSONIntersection, GenericLane laneInCurrentTopology)
        {
            // As a side effect, this records every matched key in duplicatedConnectionIDTuple,
            // which the add and remove checks in CompareLaneAndGenerateText depend on.
            bool connectionsChanged = false;
            foreach (Connection connectionInGeoJSONLane in laneInGeoJSONIntersection.connectsTo.BackArray)
            {
                foreach (Connection connectionInCurrentLane in laneInCurrentTopology.connectsTo.BackArray)
                {
                    if (connectionInCurrentLane.connectingLane.lane == connectionInGeoJSONLane.connectingLane.lane && (connectionInCurrentLane.Parent as GenericLane).laneID == (connectionInGeoJSONLane.Parent as GenericLane).laneID)
                    {
                        duplicatedConnectionIDTuple.Add(new Tuple<byte, byte>((connectionInCurrentLane.Parent as GenericLane).laneID, connectionInCurrentLane.connectingLane.lane));
                        // Once one matched pair differs, the flag stays true and
                        // ConnectionComparer is no longer called, but keys are still recorded for
                        // every match.
                        connectionsChanged = connectionsChanged ? connectionsChanged : ConnectionComparer.AreConnectionsPropertiesChanged(connectionInGeoJSONLane, connectionInCurrentLane);
                    }
                }
            }

            // Becomes true when either lane has a connection whose key was not recorded, meaning a
            // connection exists on only one side.
            bool isidirectionalConnectionBetweenTwoLanesChanged = false;
            foreach (Connection connectionInGeoJSONLane in laneInGeoJSONIntersection.connectsTo.BackArray)
            {
                isidirectionalConnectionBetweenTwoLanesChanged = false;
                if (!duplicatedConnectionIDTuple.Any(element => element.Item1 == (connectionInGeoJSONLane.Parent as GenericLane).laneID && element.Item2 == connectionInGeoJSONLane.connectingLane.lane))
                {
                    isidirectionalConnectionBetweenTwoLanesChanged = true;
                    break;
                }
            }

            foreach (Connection connectionInCurrentLane in laneInCurrentTopology.connectsTo.BackArray)
            {
                if (!duplicatedConnectionIDTuple.Any(element => element.Item1 == (connectionInCurrentLane.Parent as GenericLane).laneID && element.Item2 == connectionInCurrentLane.connectingLane.lane))
                {
                    isidirectionalConnectionBetweenTwoLanesChanged = true;
                    break;
                }
            }

            // A differing attribute or first-node width returns true without looking at the
            // connection flags. Example: attributes equal, GeoJSON connections to lanes 3 and 5,
            // current connection to lane 3 only; the key for 5 is unrecorded, so the result is
            // true.
            if (laneInGeoJSONIntersection.laneAttributes.IngressPath == laneInCurrentTopology.laneAttributes.IngressPath
                && laneInGeoJSONIntersection.laneAttributes.EgressPath == laneInCurrentTopology.laneAttributes.EgressPath
                && laneInGeoJSONIntersection.IngressApproach == laneInCurrentTopology.IngressApproach
                && laneInGeoJSONIntersection.EgressApproach == laneInCurrentTopology.EgressApproach
                && (laneInGeoJSONIntersection.nodeList.Item as NodeSetXY).BackArray[0].Width == (laneInCurrentTopology.nodeList.Item as NodeSetXY).BackArray[0].Width)
            {
                return connectionsChanged || isidirectionalConnectionBetweenTwoLanesChanged;
            }

            return true;
        }

        /// <summary>
        /// Empties the shared lists and drops the lane array so the next comparison starts from
        /// nothing; TopologyComparer.ResetData calls this.
        /// </summary>
        public static void ResetData()
        {
            connectionToAddCollection.Clear();
            connectionToRemoveCollection.Clear();
            duplicatedConnectionIDTuple.Clear();
            currentTopologyLaneArray = null;
        }
    }
}

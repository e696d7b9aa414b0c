/*
 * Checks a whole lane list: its size, unique lane IDs, unique source and destination lane pairs
 * among connections, and diverge or merge markers on grouped nodes. Each lane goes to
 * GenericLaneCheck and each of its connections to ConnectionCheck, and their issues are merged
 * with the list-level ones. Node lists of all lanes are collected during the loop and checked
 * together afterwards, because node groups can span lanes. A null list gives null.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Common.Properties;

namespace J2735.Checks
{
    public class LaneListCheck : IPlausibilityCheck<ILaneList>
    {
        private readonly GenericLaneCheck genericLaneCheck;
        private readonly ConnectionCheck connectionCheck;

        public ICollection<PlausibilityIssue> Check(ILaneList candidate, string parentPath)
        {
            var nodeListToCheckCollisions = new List<NodeListXY>();
            if (candidate == null)
                return null;

            var list = new HashSet<PlausibilityIssue>();
            var path = Path.Combine(parentPath ?? "", candidate.ToString());

            var unitParentPath = parentPath;
            int length = candidate.BackArray.Length;
            // An oversized list is reported, but every lane is still checked.
            if (length > LaneList.MAX_SIZE)
            {
                list.Add(new PlausibilityIssue(PlausibilityIssueType.ERROR,
                    PlausibilityCode.INVALID_SEQUENCE_SIZE, path,
                    string.Format(Resources.Plausi_LaneListSizeIsInvalid, length), Common.EventMessages.InfoTypeEnum.LANE_LIST_SIZE_INVALID));
            }

            var laneDictionary = new Dictionary<byte, GenericLane>();
            var connectionLaneKeyValue = new Dictionary<(byte, byte), Connection>();
            for (var i = 0; i < candidate.BackArray.Length; i++)
            {
                var lane = candidate.BackArray[i];
                nodeListToCheckCollisions.Add(lane.nodeList);
                // The first lane with a given ID stays in the dictionary, and each later lane with
                // that ID gets a FATAL issue. So three lanes with ID 4 yield two issues.
                if (laneDictionary.ContainsKey(lane.laneID))
                {
                    var lanePath = Path.Combine(unitParentPath, lane.ToString());
                    var msg = string.Format(Resources.Plausi_LaneIDIsDuplicated, lane.laneID);
                    list.Add(new PlausibilityIssue(PlausibilityIssueType.FATAL,
                        PlausibilityCode.DUPLICATED_LANE_ID,
                        lanePath, msg, Common.EventMessages.InfoTypeEnum.LANE_ID_DUPLICATED));
                }
                else
                {
                    laneDictionary.Add(lane.laneID, lane);
                }

                // Lane issues go under the list's parent path, while connection issues below use
                // the list path.
                list.AddRange(genericLaneCheck.Check(lane, unitParentPath));

                var connections = lane.connectsTo?.BackArray;
                if (connections != null)
                    for (var j = 0; j < connections.Length; j++)
                    {
                        list.AddRange(connectionCheck.Check(connections[j], path));
                        // The key is the pair (source lane, destination lane).
                        var key = (lane.laneID, connections[j].connectingLane.lane);
                        // The first connection for a pair is stored, and later ones get a warning
                        // whose path combines the source lane, the stored first connection and the
                        // repeat's index. For example, lane 3 with connections to lane 7 at
                        // indices 0 and 2 reports one warning ending in " [2]". Lanes that share
                        // an ID also share keys.
                        if (connectionLaneKeyValue.TryGetValue(key, out var value))
                        {
                            var connectionPath = Path.Combine(unitParentPath, lane.ToString(),
                                value + $" [{j}]");
                            var msg = string.Format(Resources.Plausi_TrafficStreamKeyIsDuplicated,
                                lane.laneID, connections[j].connectingLane.lane);
                            list.Add(new PlausibilityIssue(PlausibilityIssueType.WARNING,
                                PlausibilityCode.DUPLICATED_TRAFFICSTREAM_KEY,
                                connectionPath, msg, Common.EventMessages.InfoTypeEnum.TRAFFIC_STREAM_DUPLICATED));
                        }
                        else
                        {
                            connectionLaneKeyValue.Add(key, connections[j]);
                        }
                    }
            }

            CheckDivergeAndMergePoint(nodeListToCheckCollisions, list,
                path);

            return list;
        }

        public LaneListCheck()
        {
            genericLaneCheck = new GenericLaneCheck();
            connectionCheck = new ConnectionCheck();
        }

        private void CheckDivergeAndMergePoint(List<NodeListXY> nodeListXies, ISet<PlausibilityIssue> message, string path)
        {
            var listAllNodeXY = new List<NodeXY>();
            nodeListXies.Where(a => a.Item is NodeSetXY).Select(a =>
            {
                // Only node lists that hold a NodeSetXY reach this cast.
                return ((NodeSetXY)a.Item).BackArray;
            }).ToList().ForEach(i => i.ToList().ForEach(j => listAllNodeXY.Add(j)));

            // Nodes from every lane's NodeSetXY are grouped by GroupID, with 0 left out as
            // ungrouped. Each remaining group, even one holding a single node, needs at least one
            // node with a divergePoint or mergePoint local attribute.
            var groupByNode = listAllNodeXY.GroupBy(l => l.GroupID).Where(i => i.Key != 0).ToList();
            foreach (var group in groupByNode)
            {
                var groupNodesByGroupID = group.Select(x => x).ToList();
                var found = false;
                for (var i = 0; i < groupNodesByGroupID.Count; i++)
                {
                    var localNodeAttributsXy = groupNodesByGroupID[i].attributes.localNode?.BackArray;
                    // Any node in the group carrying the attribute marks the group as found.
                    found |= localNodeAttributsXy?.FirstOrDefault(a =>
                        a.ItemElementName == NodeAttributeXYName.divergePoint ||
                        a.ItemElementName == NodeAttributeXYName.mergePoint) != null;
                }

                // Each failing group adds one warning at the list path. For example, GroupID 4
                // shared by nodes of lanes 1 and 2, with neither marker, yields one warning.
                if (!found)
                {
                    message.Add(new PlausibilityIssue(PlausibilityIssueType.WARNING,
                        PlausibilityCode.MISSING_DIVERGE_MERGE_ATTRIBUTE,
                        path, Resources.DivergePointMergePointShouldBeSet, Common.EventMessages.InfoTypeEnum.DIVERGE_OR_MERGE_POINT_MISSING));
                }
            }
        }
    }
}

/*
 * Checks one node in three ways: its offset through NodeOffsetPointXYCheck, its attributes through
 * NodeAttributeSetXYCheck, and a rule that the last ungrouped node of a lane carries no stop-line
 * attribute. Issues from both helpers use a path naming this node and its index in the parent
 * lane. A null node gives null.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Common.Properties;

namespace J2735.Checks
{
    public class NodeXYCheck : IPlausibilityCheck<NodeXY>
    {
        private readonly NodeOffsetPointXYCheck nodeOffsetPointXYCheck;
        private readonly NodeAttributeSetXYCheck nodeAttributeSetXYCheck;

        public ICollection<PlausibilityIssue> Check(NodeXY candidate, string parentPath)
        {
            if (candidate == null)
                return null;
            var list = new HashSet<PlausibilityIssue>();
            var genericLane = candidate.Parent as GenericLane;
            var index = genericLane?.ChildIndex(candidate);
            // When the node's Parent is not a GenericLane, the index is null and interpolates as
            // empty, so the path ends in " []".
            var path = $"{Path.Combine((parentPath), candidate.ToString())} [{index}]";
            list.AddRange(nodeOffsetPointXYCheck.Check(candidate.delta, path));
            if (candidate.attributes != null)
            {
                list.AddRange(nodeAttributeSetXYCheck.Check(candidate.attributes, path));
                // Last node attributes are not allow to be "stop line".
                if (candidate.attributes.localNode != null
                    && candidate.attributes.localNode.NodeAttributeXY.Any()
                    && candidate.GroupID == 0
                    && genericLane?.nodeList.Item is NodeSetXY nodeSetXY
                    && nodeSetXY.NodeXY.Any()
                    && nodeSetXY.NodeXY.Last().Equals(candidate))
                {
                    // The rule applies only when the node has local attributes, belongs to no
                    // group and is the final entry of its lane's NodeSetXY. A grouped node at the
                    // end is exempt.
                    var attributes = candidate.attributes.localNode.NodeAttributeXY;
                    if (attributes.Any(nodeAttributeXY => nodeAttributeXY.ItemElementName.Equals(NodeAttributeXYName.stopLine)))
                    {
                        list.Add(new PlausibilityIssue(PlausibilityIssueType.WARNING,
                            PlausibilityCode.INVALID_LAST_NODE_STOP_LINE_ATTRIBUTE,
                            path, string.Format(Resources.Plausi_LastNodeAttributeStopLineIsInvalid), Common.EventMessages.InfoTypeEnum.INVALID_LAST_NODE_STOP_LINE_ATTRIBUTE));
                    }
                }
            }

            return list;
        }

        public NodeXYCheck()
        {
            nodeOffsetPointXYCheck = new NodeOffsetPointXYCheck();
            nodeAttributeSetXYCheck = new NodeAttributeSetXYCheck();
        }
    }
}

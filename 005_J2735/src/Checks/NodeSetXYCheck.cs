/*
 * Checks a node set's length against NodeSetXY.MIN_SIZE and MAX_SIZE, then runs NodeXYCheck on
 * every node and gathers all issues in one set. A null set gives null.
 */
using System.Collections.Generic;
using Common.Properties;

namespace J2735.Checks
{
    public class NodeSetXYCheck : IPlausibilityCheck<NodeSetXY>
    {
        private readonly NodeXYCheck nodeXYCheck;

        public ICollection<PlausibilityIssue> Check(NodeSetXY candidate, string parentPath)
        {
            if (candidate is null)
                return null;
            var list = new HashSet<PlausibilityIssue>();
            var path = parentPath;
            int length = candidate.BackArray.Length;
            // Both bounds are inclusive. A wrong length is reported, but every node is still
            // checked.
            if (length < NodeSetXY.MIN_SIZE || length > NodeSetXY.MAX_SIZE)
            {
                list.Add(new PlausibilityIssue(PlausibilityIssueType.ERROR,
                  PlausibilityCode.INVALID_SEQUENCE_SIZE,
                  path, string.Format(Resources.Plausi_NumberOfNodesIsInvalid, length, NodeSetXY.MIN_SIZE, NodeSetXY.MAX_SIZE), Common.EventMessages.InfoTypeEnum.NUMBER_OF_NODES_INVALID));
            }

            for (var i = 0; i < candidate.BackArray.Length; i++)
            {
                var nodeXy = candidate.BackArray[i];
                // Each node gets the same parent path, and NodeXYCheck adds the node segment and
                // index.
                list.AddRange(nodeXYCheck.Check(nodeXy, path));
            }

            return list;
        }

        public NodeSetXYCheck()
        {
            nodeXYCheck = new NodeXYCheck();
        }
    }
}

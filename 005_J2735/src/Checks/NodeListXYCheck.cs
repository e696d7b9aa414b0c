/*
 * Forwards a node list to NodeSetXYCheck when its item is a NodeSetXY and returns those issues.
 * Any other item kind gives an empty set, and a null list gives null.
 */
using System.Collections.Generic;
using System.IO;

namespace J2735.Checks
{
    public class NodeListXYCheck : IPlausibilityCheck<NodeListXY>
    {
        private readonly NodeSetXYCheck nodeSetXYCheck;

        public ICollection<PlausibilityIssue> Check(NodeListXY candidate, string parentPath)
        {
            if (candidate == null)
                return null;
            var list = new HashSet<PlausibilityIssue>();
            var path = Path.Combine(parentPath ?? "", candidate.ToString());
            var unitParentPath = parentPath;
            if (candidate.Item is NodeSetXY nodeSetXY)
            {
                // The parent path is passed unchanged, so node issues carry no segment for the
                // list itself.
                list.AddRange(nodeSetXYCheck.Check(nodeSetXY, unitParentPath));
            }

            return list;
        }

        public NodeListXYCheck()
        {
            nodeSetXYCheck = new NodeSetXYCheck();
        }
    }
}

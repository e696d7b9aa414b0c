/*
 * Checks one node offset when its item implements INodeXYDelta. X and Y are held to the same
 * inclusive range, and one ERROR is added if either falls outside. Other item kinds add nothing,
 * and a null offset gives null.
 */
using System.Collections.Generic;
using System.IO;
using Common.Properties;

namespace J2735.Checks
{
    public class NodeOffsetPointXYCheck : IPlausibilityCheck<NodeOffsetPointXY>
    {
        public ICollection<PlausibilityIssue> Check(NodeOffsetPointXY candidate, string parentPath)
        {
            if (candidate == null)
                return null;
            var list = new HashSet<PlausibilityIssue>();
            var path = Path.Combine(parentPath ?? "", candidate.ToString());
            var unitParentPath = parentPath;

            switch (candidate.Item)
            {
                case INodeXYDelta model:
                    // One issue covers both axes, so X and Y both out of range still give a single
                    // error, reported at the parent path.
                    if (model.X < NodeOffsetPointXY.MIN_OFFSET || model.X > NodeOffsetPointXY.MAX_OFFSET || model.Y < NodeOffsetPointXY.MIN_OFFSET || model.Y > NodeOffsetPointXY.MAX_OFFSET)
                    {
                        list.Add(new PlausibilityIssue(PlausibilityIssueType.ERROR,
                            PlausibilityCode.INVALID_OFFSET,
                            unitParentPath, string.Format(Resources.Plausi_OffsetsAreInvalid, NodeOffsetPointXY.MIN_OFFSET, NodeOffsetPointXY.MAX_OFFSET), Common.EventMessages.InfoTypeEnum.OFFSETS_INVALID));
                    }

                    break;
            }

            return list;
        }
    }
}

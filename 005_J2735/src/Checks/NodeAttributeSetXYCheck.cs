/*
 * Range-checks a node's optional width and elevation deltas, each only when its Specified flag is
 * set, and reports an ERROR for each bound breached. Both issues carry the parent path unchanged,
 * since the attribute set adds no path segment. A null set gives null.
 */
using System.Collections.Generic;
using Common.Properties;

namespace J2735.Checks
{
    public class NodeAttributeSetXYCheck : IPlausibilityCheck<NodeAttributeSetXY>
    {
        public ICollection<PlausibilityIssue> Check(NodeAttributeSetXY candidate, string parentPath)
        {
            if (candidate == null)
                return null;
            var list = new HashSet<PlausibilityIssue>();
            var path = parentPath;
            if (candidate.dWidthSpecified)
            {
                var dWidth = candidate.dWidth;
                // Bounds are inclusive at both ends. The message shows the allowed range, not the
                // offending value.
                if (dWidth < NodeAttributeSetXY.MIN_DWIDTH || dWidth > NodeAttributeSetXY.MAX_DWIDTH)
                {
                    list.Add(new PlausibilityIssue(PlausibilityIssueType.ERROR,
                        PlausibilityCode.INVALID_DELTA,
                        path, string.Format(Resources.Plausi_DeltaWidthIsInvalid, NodeAttributeSetXY.MIN_DWIDTH, NodeAttributeSetXY.MAX_DWIDTH), Common.EventMessages.InfoTypeEnum.DELTA_WIDTH_INVALID));
                }
            }

            if (candidate.dElevationSpecified)
            {
                var dElevation = candidate.dElevation;
                // Checked independently of the width, so one attribute set can yield two errors.
                if (dElevation < NodeAttributeSetXY.MIN_DELEVATION || dElevation > NodeAttributeSetXY.MAX_DELEVATION)
                {
                    list.Add(new PlausibilityIssue(PlausibilityIssueType.ERROR,
                        PlausibilityCode.INVALID_DELTA,
                        path, string.Format(Resources.Plausi_DeltaElevationIsInvalid, NodeAttributeSetXY.MIN_DELEVATION, NodeAttributeSetXY.MAX_DELEVATION), Common.EventMessages.InfoTypeEnum.DELTA_ELEVATION_INVALID));
                }
            }

            return list;
        }
    }
}

using System.Collections.Generic;
using Common.Properties;

namespace J2735.Checks
{
    /// <summary>
    /// Deltas for width and elevation are checked only when their Specified flag is set.
    /// </summary>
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
                // Each delta must lie within -511..511. Anything outside is an error.
                if (dWidth < -511 || dWidth > 511)
                {
                    list.Add(new PlausibilityIssue(PlausibilityIssueType.ERROR,
                        PlausibilityCode.INVALID_DELTA,
                        path, string.Format(Resources.Plausi_DeltaWidthIsInvalid, (short)-511, (short)511), Common.EventMessages.InfoTypeEnum.DELTA_WIDTH_INVALID));
                }
            }

            if (candidate.dElevationSpecified)
            {
                var dElevation = candidate.dElevation;
                if (dElevation < -511 || dElevation > 511)
                {
                    list.Add(new PlausibilityIssue(PlausibilityIssueType.ERROR,
                        PlausibilityCode.INVALID_DELTA,
                        path, string.Format(Resources.Plausi_DeltaElevationIsInvalid, (short)-511, (short)511), Common.EventMessages.InfoTypeEnum.DELTA_ELEVATION_INVALID));
                }
            }

            return list;
        }
    }
}

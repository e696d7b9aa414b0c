/*
 * Checks one regulatory speed limit and gives an error when its speed lies outside MIN_VELOCITY to
 * MAX_VELOCITY, both ends allowed. A null limit returns null.
 */
using Common.Properties;
using System.Collections.Generic;
using System.IO;

namespace J2735.Checks
{
    /// <summary>
    /// Checks <see cref="RegulatorySpeedLimit"/>
    /// </summary>
    public class RegulatorySpeedLimitCheck : IPlausibilityCheck<RegulatorySpeedLimit>
    {
        public ICollection<PlausibilityIssue> Check(RegulatorySpeedLimit candidate, string parentPath)
        {
            if (candidate == null) return null;

            var issues = new HashSet<PlausibilityIssue>();
            string path = Path.Combine(parentPath ?? "", candidate.ToString());
            // The message quotes the raw stored value labeled in 0.02 m/s units, so a stored 500
            // stands for 500 × 0.02 = 10 m/s.
            if (candidate.speed < RegulatorySpeedLimit.MIN_VELOCITY || candidate.speed > RegulatorySpeedLimit.MAX_VELOCITY)
            {
                issues.Add(new PlausibilityIssue(PlausibilityIssueType.ERROR, PlausibilityCode.INVALID_SPEED_VALUE, path,
                    $"Invalid speed value {candidate.speed} (0.02 m/s)",
                    Common.EventMessages.InfoTypeEnum.SPEED_VALUE_INVALID));
            }

            return issues;
        }
    }
}

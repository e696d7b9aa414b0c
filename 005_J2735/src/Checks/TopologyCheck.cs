/*
 * Checks one topology and merges the issues of its parts. A missing reference ID or lane set each
 * gives an error. The reference point and the speed-limit list are checked only when present, by
 * Position3DCheck and SpeedLimitListCheck, and a lane set is checked by LaneListCheck. The three
 * sub-checkers are created once per TopologyCheck and reused on each call.
 */
using Common.Properties;
using System.Collections.Generic;

namespace J2735.Checks
{
    /// <summary>
    /// Checks <see cref="ITopology"/>
    /// </summary>
    public class TopologyCheck : IPlausibilityCheck<ITopology>
    {
        private Position3DCheck position3DCheck;
        private SpeedLimitListCheck speedLimitListCheck;
        private LaneListCheck laneListCheck;

        public TopologyCheck()
        {
            this.position3DCheck = new Position3DCheck();
            this.speedLimitListCheck = new SpeedLimitListCheck();
            this.laneListCheck = new LaneListCheck();
        }

        public ICollection<PlausibilityIssue> Check(ITopology candidate, string parentPath)
        {
            if (candidate == null) { return null; }

            var issues = new HashSet<PlausibilityIssue>();

            // Unlike the other checks, this ignores the parent path: issues here and in the parts
            // carry only this topology's own text, not the message or project path.
            string path = candidate.ToString();
            if (candidate.ReferenceId == null)
            {
                issues.Add(new PlausibilityIssue(PlausibilityIssueType.ERROR, PlausibilityCode.UNDEFINED_REFERENCE_ID, path,
                    Resources.Plausi_UndefinedReferenceId, Common.EventMessages.InfoTypeEnum.REFERENCES_UNDEFINED));
            }

            //RefPoint
            if (candidate.RefPoint != null)
                issues.AddRange(position3DCheck.Check(candidate.RefPoint, path));

            //SpeedLimits
            if (candidate.SpeedLimits != null)
                issues.AddRange(speedLimitListCheck.Check(candidate.SpeedLimits, path));

            //LaneSet
            if (candidate.LaneSet == null)
            {
                issues.Add(new PlausibilityIssue(PlausibilityIssueType.ERROR, PlausibilityCode.UNDEFINED_LANELIST, path,
                    Resources.Plausi_UndefinedLaneList, Common.EventMessages.InfoTypeEnum.LANE_LIST_UNDEFINED));
            }
            else
            { 
                issues.AddRange(laneListCheck.Check(candidate.LaneSet, path));
            }

            return issues;
        }
    }
}

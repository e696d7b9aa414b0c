/*
 * Checks a single lane's approach IDs, node count, egress node count and lane-level maneuvers. It
 * then hands the lane's node list to NodeListXYCheck and merges the results into the same set.
 * Each private check adds at most one issue, and every check runs regardless of what earlier ones
 * found. A null lane gives null.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Common.Properties;

namespace J2735.Checks
{
    public class GenericLaneCheck : IPlausibilityCheck<GenericLane>
    {
        /// <summary>
        /// Created once in the constructor and reused for every lane this instance checks.
        /// </summary>
        private readonly NodeListXYCheck nodeListXYCheck;

        public ICollection<PlausibilityIssue> Check(GenericLane candidate, string parentPath)
        {
            if (candidate == null)
                return null;
            var list = new HashSet<PlausibilityIssue>();
            var path = Path.Combine(parentPath ?? "", candidate.ToString());
            CheckDeApproachIdIsSet(candidate, list, path);
            CheckMaximumNodePerLane(candidate, list, path);
            CheckEgressLane(candidate, list, path);
            CheckManeuverOnLane(candidate, list, path);
            // Node issues use this lane's path as their parent.
            list.AddRange(nodeListXYCheck.Check(candidate.nodeList, path));
            return list;
        }

        public GenericLaneCheck()
        {
            nodeListXYCheck = new NodeListXYCheck();
        }

        /// <summary>
        ///     Check it the ingress and egress approach is set.
        /// </summary>
        /// <param name="lane"></param>
        /// <param name="message"></param>
        /// <param name="path"></param>
        private void CheckDeApproachIdIsSet(GenericLane lane, ISet<PlausibilityIssue> message, string path)
        {
            // Crosswalk and sidewalk lanes need no approach IDs at all.
            if (lane.laneAttributes.LaneType == ItemChoiceType.crosswalk ||
                lane.laneAttributes.LaneType == ItemChoiceType.sidewalk)
                return;
            // A lane that is both ingress and egress gets one combined warning and returns. So
            // with EgressApproach 3 and IngressApproach 0 it does not also get the ingress-only
            // warning below.
            if (lane.laneAttributes.EgressPath && lane.laneAttributes.IngressPath)
            {
                if (lane.EgressApproach == 0 || lane.IngressApproach == 0)
                {
                    message.Add(new PlausibilityIssue(PlausibilityIssueType.WARNING,
                        PlausibilityCode.MISSING_DE_APPROACH_ID,
                        path, Resources.ApproachMissing, Common.EventMessages.InfoTypeEnum.APPROACH_MISSING));
                    return;
                }
            }

            // A missing egress approach returns before the ingress check, so a lane gets at most
            // one approach warning.
            if (lane.laneAttributes.EgressPath)
            {
                if (lane.EgressApproach == 0)
                {
                    message.Add(new PlausibilityIssue(PlausibilityIssueType.WARNING,
                        PlausibilityCode.MISSING_DE_APPROACH_ID,
                        path, Resources.EgressApproachMissing, Common.EventMessages.InfoTypeEnum.EGRESS_MISSING));
                    return;
                }
            }

            if (lane.laneAttributes.IngressPath)
            {
                if (lane.IngressApproach == 0)
                {
                    message.Add(new PlausibilityIssue(PlausibilityIssueType.WARNING,
                        PlausibilityCode.MISSING_DE_APPROACH_ID,
                        path, Resources.IngressApproachMissing, Common.EventMessages.InfoTypeEnum.INGRESS_MISSING));
                }
            }
        }

        private void CheckMaximumNodePerLane(GenericLane lane, ISet<PlausibilityIssue> message, string path)
        {
            // Only NodeSetXY node lists are counted, and other list kinds skip this check. Up to
            // 18 nodes pass; 19 gives a warning.
            var listXy = lane.nodeList.Item as NodeSetXY;
            if (listXy == null)
                return;
            if (listXy.BackArray.Length > 18)
            {
                message.Add(new PlausibilityIssue(PlausibilityIssueType.WARNING,
                    PlausibilityCode.LIMITED_NODES_PER_LANE,
                    path, Resources.LimitNodePerLane, Common.EventMessages.InfoTypeEnum.LANE_LIMIT_EXCEEDED));
            }
        }

        private void CheckEgressLane(GenericLane lane, ISet<PlausibilityIssue> message, string path)
        {
            if (!lane.laneAttributes.EgressPath)
                return;

            var listXy = lane.nodeList.Item as NodeSetXY;
            if (listXy == null)
                return;
            // Any node count other than two on an egress lane, including one that is also ingress,
            // gives an INFO entry. So one node and three nodes both report.
            if (listXy.BackArray.Length != 2)
            {
                message.Add(new PlausibilityIssue(PlausibilityIssueType.INFO,
                    PlausibilityCode.EGRESS_LANE_SHOULD_HAVE_TWO_NODE,
                    path, Resources.EgressLaneShouleHaveTwoNodes, Common.EventMessages.InfoTypeEnum.TOO_MANY_NODES_IN_EGRESS));
            }
        }

        private void CheckManeuverOnLane(GenericLane lane, ISet<PlausibilityIssue> message, string path)
        {
            // The maneuvers value is searched for any 1 character anywhere, so any set flag
            // triggers the warning. Null or empty values pass.
            if (lane != null && lane.maneuvers != null &&  lane.maneuvers.Length > 0 && lane.maneuvers.Contains("1"))
            {
                message.Add(new PlausibilityIssue(PlausibilityIssueType.WARNING,
                    PlausibilityCode.MANEUVER_ON_LANE,
                    path, Resources.ManeuverOnLaneWarning, Common.EventMessages.InfoTypeEnum.MANEUVER_ON_LANE));
            }
        }
    }
}

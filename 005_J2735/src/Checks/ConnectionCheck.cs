/*
 * Checks one lane connection within an intersection and gathers warnings and errors as
 * PlausibilityIssue objects. Check runs four checks in a fixed order, each adding to the same set
 * under a path made of the parent path and the connection's text. The checks reach the source lane
 * through the connection's Parent as a GenericLane, and reach the intersection through that lane's
 * Parent. The connection must therefore already be attached to that tree. A null connection gives
 * null rather than an empty set.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Common.Properties;

namespace J2735.Checks
{
    public class ConnectionCheck : IPlausibilityCheck<Connection>
    {
        public ICollection<PlausibilityIssue> Check(Connection candidate, string parentPath)
        {
            if (candidate == null)
                return null;
            // Equal-looking issues are kept separately, since the set compares issue instances.
            var list = new HashSet<PlausibilityIssue>();
            var path = Path.Combine(parentPath ?? "", candidate.ToString());
            CheckManeuverIsSet(candidate, list, path);
            CheckConnectionIdIsDuplicated(candidate, list, path);
            CheckConnectionIdIsZero(candidate, list, path);
            CheckConnectionIsBetweenTheSameType(candidate, list, path);
            return list;
        }

        private void CheckConnectionIsBetweenTheSameType(Connection candidate, ISet<PlausibilityIssue> message, string path)
        {
            // The lanes' laneType choice elements are compared, and any difference gives a warning
            // naming both lane IDs. Connections without a resolved destination lane are skipped.
            if (candidate.DesLane != null && (candidate.Parent as GenericLane).laneAttributes.laneType.ItemElementName !=
                candidate.DesLane.laneAttributes.laneType.ItemElementName)
            {
                message.Add(new PlausibilityIssue(PlausibilityIssueType.WARNING,
                    PlausibilityCode.CONNECTION_DIRECTION_INVALID,
                    path, string.Format(Resources.ConnectionConnectsLanesOfDifferentLaneTypesWarning,
                        (candidate.Parent as GenericLane).laneID, candidate.DesLane.laneID), Common.EventMessages.InfoTypeEnum.CONNECTION_DIRECTION_INVALID));
            }
        }

        private void CheckManeuverIsSet(Connection candidate, ISet<PlausibilityIssue> message, string path)
        {
            var genericLane = candidate.Parent as GenericLane;
            // The branches form one else-if chain, so this method adds at most one issue, and the
            // direction rules take precedence over the maneuver rules. This first branch warns
            // when an ingress lane leads to a lane that is ingress only.
            if (genericLane.laneAttributes.IngressPath && candidate.DesLane != null &&
                candidate.DesLane.laneAttributes.IngressPath && !candidate.DesLane.laneAttributes.EgressPath)
            {
                message.Add(new PlausibilityIssue(PlausibilityIssueType.WARNING,
                    PlausibilityCode.CONNECTION_DIRECTION_INVALID,
                    path, Resources.ConnectionDirectionWarning, Common.EventMessages.InfoTypeEnum.CONNECTION_DIRECTION_INVALID));
            }
            else if (genericLane.laneAttributes.EgressPath && candidate.DesLane != null &&
                     candidate.DesLane.laneAttributes.EgressPath && !candidate.DesLane.laneAttributes.IngressPath)
            {
                // An egress lane leading to a lane that is egress only is an error rather than a
                // warning.
                message.Add(new PlausibilityIssue(PlausibilityIssueType.ERROR,
                    PlausibilityCode.CONNECTION_DIRECTION_INVALID,
                    path, Resources.ConnectionDirectionInvalid, Common.EventMessages.InfoTypeEnum.CONNECTION_DIRECTION_INVALID));
            }
            else if (candidate.connectingLane.maneuver == "000000000000" || candidate.connectingLane.maneuver == null)
            {
                // Reached only when no direction rule fired; a null maneuver or the
                // twelve-character all-zero string counts as missing.
                message.Add(new PlausibilityIssue(PlausibilityIssueType.WARNING,
                    PlausibilityCode.MISSING_MANEUVER_CONNECTION_LANE,
                    path, Resources.ManeuverMissing, Common.EventMessages.InfoTypeEnum.MANEUVER_MISSING));
            }
            else
            {
                // Only the first four characters are judged, and they pass when they equal one of
                // the four patterns below, each holding exactly one 1. So "1100" or "0000" gets a
                // warning.
                var part = candidate.connectingLane.maneuver.Substring(0, 4);
                var outputs = new[] { "0001", "1000", "0100", "0010" };
                if (!outputs.Contains(part))
                {
                    message.Add(new PlausibilityIssue(PlausibilityIssueType.WARNING,
                        PlausibilityCode.MISSING_ALLOW_MANEUVER_CONNECTION_LANE,
                        path, Resources.FourBitOfManeuverMustBeSet, Common.EventMessages.InfoTypeEnum.MANEUVER_MISMATCH));
                }
            }
        }

        private void CheckConnectionIdIsDuplicated(Connection candidate, ISet<PlausibilityIssue> message, string path)
        {
            var lanes = ((candidate.Parent as GenericLane).Parent as IntersectionGeometry).LaneSet.BackArray;
            foreach (var lane in lanes)
            {
                var connectionIDs = lane.connectsTo?.Connection.Select(c => c.connectionID);
                // A lane reports the duplicate only when it is not the connection's own lane, has
                // connections, one of them shares the ID, and the ID is non-zero. Each such lane
                // adds its own error. With connection ID 5 on lanes 1, 2 and 3, checking lane 1's
                // connection yields two errors.
                if (lane.laneID != (candidate.Parent as GenericLane).laneID && connectionIDs != null &&
                    connectionIDs.Any() && connectionIDs.Contains(candidate.ConnectionID) &&
                    candidate.ConnectionID != 0)
                {
                    var msg = string.Format(Resources.Plausi_ConnectionIDIsDuplicated, candidate.connectionID);
                    message.Add(new PlausibilityIssue(PlausibilityIssueType.ERROR,
                        PlausibilityCode.DUPLICATED_CONNECTION_ID,
                        path, msg, Common.EventMessages.InfoTypeEnum.CONNECTION_ID_DUPLICATED));
                }
            }
        }

        private void CheckConnectionIdIsZero(Connection candidate, ISet<PlausibilityIssue> message, string path)
        {
            // A zero ID is reported here only, because the duplicate check skips zero.
            if (candidate.ConnectionID == 0)
            {
                message.Add(new PlausibilityIssue(PlausibilityIssueType.ERROR,
                    PlausibilityCode.MISSING_CONNECTION_ID,
                    path, Resources.ConnectionIDMissing, Common.EventMessages.InfoTypeEnum.CONNECTION_ID_MISSING));

            }
        }
    }
}

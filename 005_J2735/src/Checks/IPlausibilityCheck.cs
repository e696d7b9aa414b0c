/*
 * Defines codes and severity levels for plausibility findings, plus a generic checker that
 * inspects one candidate object and returns the issues it finds.
 */
using System.Collections.Generic;

namespace J2735.Checks
{
    /// <summary>
    /// Members take implicit integer values from 0 in declaration order, so appending keeps stored
    /// numbers stable while inserting shifts them.
    /// </summary>
    public enum PlausibilityCode
    {
        PROJECT_NAME_MISSING,
        PROJECT_LOCATION_MISSING,
        PROJECT_FILENAME_MISSING,
        DUPLICATED_MESSAGE_NAME,
        MESSAGE_NAME_MISSING,
        DUPLICATED_TOPOLOGY_REFERENCE_ID,
        UNDEFINED_REFERENCE_ID,
        INVALID_SPEED_VALUE,
        SPEED_LIMIT_MISSING,
        UNDEFINED_LANELIST,
        INVALID_SEQUENCE_SIZE,
        DUPLICATED_LANE_ID,
        DUPLICATED_CONNECTION_ID,
        INVALID_OFFSET,
        INVALID_DELTA,
        DUPLICATED_TRAFFICSTREAM_KEY,
        MISSING_DE_APPROACH_ID,
        MISSING_MANEUVER_CONNECTION_LANE,
        MISSING_ALLOW_MANEUVER_CONNECTION_LANE,
        LIMITED_NODES_PER_LANE,
        EGRESS_LANE_SHOULD_HAVE_TWO_NODE,
        MISSING_DIVERGE_MERGE_ATTRIBUTE,
        MANEUVER_ON_LANE,
        CONNECTION_DIRECTION_INVALID,
        MISSING_CONNECTION_ID,
        INVALID_LAST_NODE_STOP_LINE_ATTRIBUTE
    }

    /// <summary>
    /// Values run 0 to 4 in this order, so any numeric comparison or stored value depends on it.
    /// </summary>
    public enum PlausibilityIssueType
    {
        FATAL,
        ERROR,
        WARNING,
        INFO,
        Passed
    }

   public interface IPlausibilityCheck<T>
   {
        /// <summary>
        /// The caller supplies parentPath alongside the candidate; results come back as
        /// PlausibilityIssue entries.
        /// </summary>
        ICollection<PlausibilityIssue> Check(T candidate, string parentPath);
   }

}

/*
 * Categories for event messages: INFO, a system error, network and project issues, and named
 * validation problems found in approaches, lanes, nodes, connections, maneuvers and message names.
 */
namespace Common.EventMessages
{
    public enum InfoTypeEnum
    {
        /// <summary>
        /// INFO is the zero default, so an unset field reads as INFO.
        /// </summary>
        INFO,
        SYSTEM_ERROR,
        APPROACH_MISSING,
        SPEED_VALUE_INVALID,
        SPEED_LIMIT_MISSING,
        REFERENCES_UNDEFINED,
        DELTA_WIDTH_INVALID,
        DELTA_ELEVATION_INVALID,
        OFFSETS_INVALID,
        NUMBER_OF_NODES_INVALID,
        EGRESS_MISSING,
        INGRESS_MISSING,
        LANE_LIMIT_EXCEEDED,
        TRAFFIC_STREAM_DUPLICATED,
        DIVERGE_OR_MERGE_POINT_MISSING,
        NETWORK_ISSUES,
        EGRESS_LANE_INVALID,
        LANE_ID_DUPLICATED,
        LANE_LIST_UNDEFINED,
        LANE_LIST_SIZE_INVALID,
        CONNECTION_DIRECTION_INVALID,
        CONNECTION_ID_DUPLICATED,
        CONNECTION_ID_MISSING,
        MESSAGE_NAME_MISSING,
        MANEUVER_ON_LANE,
        MANEUVER_MISMATCH,
        MANEUVER_MISSING,
        PROJECT_ISSUES,
        INVALID_LAST_NODE_STOP_LINE_ATTRIBUTE,
        /// <summary>
        /// Values are implicit, so inserting a member shifts every later number.
        /// </summary>
        TOO_MANY_NODES_IN_EGRESS
    }
}

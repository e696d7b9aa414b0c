/*
 * Reconciles a lane connection's ID and its two signal-group slots against the matching connection
 * read from GeoJSON, treating 0 in a slot as empty. CompareConnectionAndApplyChange writes GeoJSON
 * values into the current connection, CompareConnectionAndGenerateText builds a message for the
 * same changes, and AreConnectionsPropertiesChanged decides whether that message is produced at
 * all. All three branch on the shape of the current connection: primary only, secondary only, both
 * groups, or neither. The text method repeats the apply method's branch tests, so a change to one
 * needs the matching change in the other to keep the report true to what is applied.
 */
using Common.Properties;
using J2735;
using System.Collections.Generic;

namespace IntersectionEditor.Comparer
{
    public static class ConnectionComparer
    {
        /// <summary>
        /// Compare connections in GeoJSON lane and current lane<br> </br>
        /// If connections are different then update current connections
        /// </summary>
        /// <param name="connectionInGeoJSONLane">connection direction in GeoJSON lane</param>
        public static void CompareConnectionAndApplyChange(Connection connectionInGeoJSONLane, Connection connectionInCurrentLane)
        {
            // The ID is copied before and apart from the group logic, so matching groups do not
            // stop an ID update. A current connection with both groups 0 matches none of the
            // branches below, so only its ID can change.
            if (connectionInGeoJSONLane.ConnectionID != connectionInCurrentLane.ConnectionID)
            {
                connectionInCurrentLane.ConnectionID = connectionInGeoJSONLane.ConnectionID;
            }
            // Current has only a primary group. A GeoJSON slot is taken only when it is nonzero
            // and differs, so a GeoJSON 0 never clears a slot here: current (4,0) with GeoJSON
            // (6,2) becomes (6,2), with (0,2) becomes (4,2), and with (0,0) stays (4,0).
            if (connectionInCurrentLane.SignalGroup != 0 && connectionInCurrentLane.SecondarySignalGroup == 0)
            {
                if (connectionInGeoJSONLane.SignalGroup != 0 && connectionInGeoJSONLane.SignalGroup != connectionInCurrentLane.SignalGroup)
                {
                    connectionInCurrentLane.SignalGroup = connectionInGeoJSONLane.SignalGroup;
                }
                if (connectionInGeoJSONLane.SecondarySignalGroup != 0 && connectionInGeoJSONLane.SecondarySignalGroup != connectionInCurrentLane.SecondarySignalGroup)
                {
                    connectionInCurrentLane.SecondarySignalGroup = connectionInGeoJSONLane.SecondarySignalGroup;
                }
            }
            else if (connectionInCurrentLane.SignalGroup == 0 && connectionInCurrentLane.SecondarySignalGroup != 0)
            {
                // Current has only a secondary group. A GeoJSON primary-only group moves into the
                // primary slot and clears the secondary, unless it equals the current secondary:
                // current (0,5) with GeoJSON (7,0) becomes (7,0), but with (5,0) it stays (0,5). A
                // full GeoJSON pair replaces both slots, and a GeoJSON pair whose primary is 0,
                // such as (0,9), changes nothing.
                if (connectionInGeoJSONLane.SignalGroup != 0 && connectionInGeoJSONLane.SecondarySignalGroup == 0 && connectionInGeoJSONLane.SignalGroup != connectionInCurrentLane.SecondarySignalGroup)
                {
                    connectionInCurrentLane.SignalGroup = connectionInGeoJSONLane.SignalGroup;
                    connectionInCurrentLane.SecondarySignalGroup = 0;
                }
                else if (connectionInGeoJSONLane.SignalGroup != 0 && connectionInGeoJSONLane.SecondarySignalGroup != 0)
                {
                    connectionInCurrentLane.SignalGroup = connectionInGeoJSONLane.SignalGroup;
                    connectionInCurrentLane.SecondarySignalGroup = connectionInGeoJSONLane.SecondarySignalGroup;
                }
            }
            else if (connectionInCurrentLane.SignalGroup != 0 && connectionInCurrentLane.SecondarySignalGroup != 0)
            {
                // Current has both groups. The GeoJSON pair is matched as an unordered set, so
                // current (3,5) with GeoJSON (5,3) counts as both found and keeps its own order.
                // Current values are nonzero in this branch, so a GeoJSON 0 never matches either
                // of them.
                List<byte> connectionDirections = new List<byte>() { connectionInGeoJSONLane.SignalGroup, connectionInGeoJSONLane.SecondarySignalGroup };
                bool isCurrentSignalGroupInList = false;
                bool isCurrentSecondarySignalGroupInList = false;
                if (connectionDirections.Contains(connectionInCurrentLane.SignalGroup))
                {
                    isCurrentSignalGroupInList = true;
                }
                if (connectionDirections.Contains(connectionInCurrentLane.SecondarySignalGroup))
                {
                    isCurrentSecondarySignalGroupInList = true;
                }

                if (isCurrentSignalGroupInList && isCurrentSecondarySignalGroupInList)
                {
                    return;
                }
                else if (isCurrentSignalGroupInList)
                {
                    // The matched primary stays and the secondary takes the other GeoJSON group,
                    // even when that is 0. Current (3,5) with GeoJSON (3,0) becomes (3,0), with
                    // GeoJSON (7,3) it becomes (3,7).
                    if (connectionInCurrentLane.SignalGroup != connectionInGeoJSONLane.SecondarySignalGroup)
                    {
                        connectionInCurrentLane.SecondarySignalGroup = connectionInGeoJSONLane.SecondarySignalGroup;
                    }
                    else if (connectionInCurrentLane.SecondarySignalGroup != connectionInGeoJSONLane.SignalGroup)
                    {
                        // Reached when the current primary equals the GeoJSON secondary; the
                        // current secondary is not in the pair in this branch, so this test always
                        // holds and one of the two assignments always runs.
                        connectionInCurrentLane.SecondarySignalGroup = connectionInGeoJSONLane.SignalGroup;
                    }
                }
                else if (isCurrentSecondarySignalGroupInList)
                {
                    // The matched value stays in the secondary slot. Current (3,5) with GeoJSON
                    // (5,7) or (7,5) becomes (7,5).
                    if (connectionInCurrentLane.SecondarySignalGroup != connectionInGeoJSONLane.SecondarySignalGroup)
                    {
                        connectionInCurrentLane.SignalGroup = connectionInGeoJSONLane.SecondarySignalGroup;
                    }
                    else if (connectionInCurrentLane.SignalGroup != connectionInGeoJSONLane.SignalGroup)
                    {
                        connectionInCurrentLane.SignalGroup = connectionInGeoJSONLane.SignalGroup;
                    }
                }
                else
                {
                    // Neither current group appears in the GeoJSON pair, so both slots are
                    // replaced, zeros included: current (3,5) with GeoJSON (7,0) becomes (7,0).
                    connectionInCurrentLane.SignalGroup = connectionInGeoJSONLane.SignalGroup;
                    connectionInCurrentLane.SecondarySignalGroup = connectionInGeoJSONLane.SecondarySignalGroup;
                }
            }
        }

        /// <summary>
        /// Compare connections in GeoJSON lane and current lane<br> </br>
        /// If connections are different then generate changes text
        /// </summary>
        /// <param name="connectionInGeoJSONLane">connection direction in GeoJSON lane</param>
        public static string CompareConnectionAndGenerateText(Connection connectionInGeoJSONLane, Connection connectionInCurrentLane, byte connectFromLaneWithID, byte connectToLaneWithID)
        {
            // Returns the empty string when AreConnectionsPropertiesChanged reports no change;
            // otherwise the result starts with the notify message and then gains one formatted
            // message per slot, chosen by the same branch tests as
            // CompareConnectionAndApplyChange.
            string result = string.Empty;
            if (!AreConnectionsPropertiesChanged(connectionInGeoJSONLane, connectionInCurrentLane))
            {
                return result;
            }

            // The two lane IDs are the format arguments; every later message is concatenated
            // straight onto this one with no separator added here.
            result = string.Format(Resources.MergeImportGeoJSONConnectionPropertyChangeNotifyMessage, connectFromLaneWithID, connectToLaneWithID);

            if (connectionInGeoJSONLane.ConnectionID != connectionInCurrentLane.ConnectionID)
            {
                result += string.Format(Resources.MergeImportGeoJSONConnectionIDChangeMessage, connectionInGeoJSONLane.ConnectionID);
            }
            if (connectionInCurrentLane.SignalGroup != 0 && connectionInCurrentLane.SecondarySignalGroup == 0)
            {
                if (connectionInGeoJSONLane.SignalGroup != 0 && connectionInGeoJSONLane.SignalGroup != connectionInCurrentLane.SignalGroup)
                {
                    result += string.Format(Resources.MergeImportGeoJSONConnectionSignalGroupChangeMessage, connectionInGeoJSONLane.SignalGroup);
                }
                if (connectionInGeoJSONLane.SecondarySignalGroup != 0 && connectionInGeoJSONLane.SecondarySignalGroup != connectionInCurrentLane.SecondarySignalGroup)
                {
                    result += string.Format(Resources.MergeImportGeoJSONConnectionSecondarySignalGroupChangeMessage, connectionInGeoJSONLane.SecondarySignalGroup);
                }
                return result;
            }
            else if (connectionInCurrentLane.SignalGroup == 0 && connectionInCurrentLane.SecondarySignalGroup != 0)
            {
                if (connectionInGeoJSONLane.SignalGroup != 0 && connectionInGeoJSONLane.SecondarySignalGroup == 0 && connectionInGeoJSONLane.SignalGroup != connectionInCurrentLane.SecondarySignalGroup)
                {
                    result += string.Format(Resources.MergeImportGeoJSONConnectionSignalGroupChangeMessage, connectionInGeoJSONLane.SignalGroup);
                    // The cleared secondary is reported as an explicit 0, matching the apply
                    // method setting SecondarySignalGroup to 0.
                    result += string.Format(Resources.MergeImportGeoJSONConnectionSecondarySignalGroupChangeMessage, 0);
                }
                else if (connectionInGeoJSONLane.SignalGroup != 0 && connectionInGeoJSONLane.SecondarySignalGroup != 0)
                {
                    // Only slots that actually differ are reported, although the apply method
                    // assigns both slots in this case.
                    if (connectionInGeoJSONLane.SignalGroup != connectionInCurrentLane.SignalGroup)
                    {
                        result += string.Format(Resources.MergeImportGeoJSONConnectionSignalGroupChangeMessage, connectionInGeoJSONLane.SignalGroup);
                    }
                    if (connectionInGeoJSONLane.SecondarySignalGroup != connectionInCurrentLane.SecondarySignalGroup)
                    {
                        result += string.Format(Resources.MergeImportGeoJSONConnectionSecondarySignalGroupChangeMessage, connectionInGeoJSONLane.SecondarySignalGroup);
                    }
                }
                return result;
            }
            else if (connectionInCurrentLane.SignalGroup != 0 && connectionInCurrentLane.SecondarySignalGroup != 0)
            {
                List<byte> connectionDirections = new List<byte>() { connectionInGeoJSONLane.SignalGroup, connectionInGeoJSONLane.SecondarySignalGroup };
                bool isCurrentSignalGroupInList = false;
                bool isCurrentSecondarySignalGroupInList = false;
                if (connectionDirections.Contains(connectionInCurrentLane.SignalGroup))
                {
                    isCurrentSignalGroupInList = true;
                }
                if (connectionDirections.Contains(connectionInCurrentLane.SecondarySignalGroup))
                {
                    isCurrentSecondarySignalGroupInList = true;
                }
                // Both groups found: the apply path leaves them as they are.
                if (isCurrentSignalGroupInList && isCurrentSecondarySignalGroupInList)
                {
                    // Here AreConnectionsPropertiesChanged returned true only because the IDs
                    // differ, so the result holds the notify message and the ID message but no
                    // group message.
                    return result;
                }
                // The both-found case has returned, so at most one flag is set. Each block below
                // always returns, because the unmatched current group cannot equal either GeoJSON
                // group, so the final pair of messages is appended only when neither group was
                // found.
                if (isCurrentSignalGroupInList)
                {
                    if (connectionInCurrentLane.SignalGroup != connectionInGeoJSONLane.SecondarySignalGroup)
                    {
                        result += string.Format(Resources.MergeImportGeoJSONConnectionSecondarySignalGroupChangeMessage, connectionInGeoJSONLane.SecondarySignalGroup);
                        return result;
                    }
                    else if (connectionInCurrentLane.SecondarySignalGroup != connectionInGeoJSONLane.SignalGroup)
                    {
                        result += string.Format(Resources.MergeImportGeoJSONConnectionSecondarySignalGroupChangeMessage, connectionInGeoJSONLane.SignalGroup);
                        return result;
                    }
                }
                if (isCurrentSecondarySignalGroupInList)
                {
                    if (connectionInCurrentLane.SecondarySignalGroup != connectionInGeoJSONLane.SecondarySignalGroup)
                    {
                        // The new primary is reported with the primary-group message, matching the
                        // apply method moving the GeoJSON secondary into the primary slot.
                        result += string.Format(Resources.MergeImportGeoJSONConnectionSignalGroupChangeMessage, connectionInGeoJSONLane.SecondarySignalGroup);
                        return result;
                    }
                    else if (connectionInCurrentLane.SignalGroup != connectionInGeoJSONLane.SignalGroup)
                    {
                        result += string.Format(Resources.MergeImportGeoJSONConnectionSignalGroupChangeMessage, connectionInGeoJSONLane.SignalGroup);
                        return result;
                    }
                }
                result += string.Format(Resources.MergeImportGeoJSONConnectionSignalGroupChangeMessage, connectionInGeoJSONLane.SignalGroup);
                result += string.Format(Resources.MergeImportGeoJSONConnectionSecondarySignalGroupChangeMessage, connectionInGeoJSONLane.SecondarySignalGroup);
                return result;
            }

            return result;
        }


        /// <summary>
        /// Check if provided connections properties are changed
        /// </summary>
        public static bool AreConnectionsPropertiesChanged(Connection connectionInGeoJSONLane, Connection connectionInCurrentLane)
        {    
            // compare connection id
            if (connectionInGeoJSONLane.ConnectionID != connectionInCurrentLane.ConnectionID)
            {
                // Any ID difference counts as a change before the groups are examined.
                return true;
            }
            
            // current lane has one signal group
            if (connectionInCurrentLane.SignalGroup != 0 && connectionInCurrentLane.SecondarySignalGroup == 0)
            {
                // Primary-only current: a nonzero GeoJSON value that differs in either slot is a
                // change, and so is a GeoJSON connection with both slots 0. Current (4,0) against
                // (4,0) gives false, against (0,4) or (0,0) gives true.
                if (connectionInGeoJSONLane.SignalGroup != 0 && connectionInGeoJSONLane.SignalGroup != connectionInCurrentLane.SignalGroup)
                {
                    return true;
                }
                if (connectionInGeoJSONLane.SecondarySignalGroup != 0  && connectionInGeoJSONLane.SecondarySignalGroup != connectionInCurrentLane.SecondarySignalGroup)
                {
                    return true;
                }
                if (connectionInGeoJSONLane.SignalGroup == 0 && connectionInGeoJSONLane.SecondarySignalGroup == 0)
                {
                    return true;
                }
                return false;
            }
            // current lane has secondary signal group(becareful)
            else if (connectionInCurrentLane.SignalGroup == 0 && connectionInCurrentLane.SecondarySignalGroup != 0)
            {
                // Secondary-only current (0,5): GeoJSON (7,0) is a change, (5,0) and (0,9) are
                // not. Any GeoJSON pair with both slots nonzero is a change, since its primary can
                // never equal the current primary of 0.
                if (connectionInGeoJSONLane.SignalGroup != 0 && connectionInGeoJSONLane.SecondarySignalGroup == 0  && connectionInGeoJSONLane.SignalGroup != connectionInCurrentLane.SecondarySignalGroup)
                {
                    return true;
                }
                else if (connectionInGeoJSONLane.SignalGroup != 0 && connectionInGeoJSONLane.SecondarySignalGroup != 0)
                {
                    if (connectionInGeoJSONLane.SignalGroup != connectionInCurrentLane.SignalGroup)
                    {
                        return true;
                    }
                    if (connectionInGeoJSONLane.SecondarySignalGroup != connectionInCurrentLane.SecondarySignalGroup)
                    {
                        return true;
                    }
                }
                return false;
            }
            else if (connectionInCurrentLane.SignalGroup != 0 && connectionInCurrentLane.SecondarySignalGroup != 0)
            {
                // Both-group current: unchanged only when both current groups appear in the
                // GeoJSON pair in either order, so (3,5) against (5,3) gives false and against
                // (3,0) or (3,7) gives true.
                List<byte> connectionDirections = new List<byte>() { connectionInGeoJSONLane.SignalGroup, connectionInGeoJSONLane.SecondarySignalGroup };
                bool isCurrentSignalGroupInList = false;
                bool isCurrentSecondarySignalGroupInList = false;
                if (connectionDirections.Contains(connectionInCurrentLane.SignalGroup))
                {
                    isCurrentSignalGroupInList = true;
                }
                if (connectionDirections.Contains(connectionInCurrentLane.SecondarySignalGroup))
                {
                    isCurrentSecondarySignalGroupInList = true;
                }

                // no availible connection direction
                if (!isCurrentSignalGroupInList || !isCurrentSecondarySignalGroupInList)
                {
                    return true;
                }
                return false;
            }
            // A current connection with both slots 0 never counts as a change unless its ID
            // differs.
            return false;
        }
    }
}

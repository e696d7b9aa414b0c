/*
 * Gives each allowed-maneuver flag a fixed bit position from 0 to 11, so reordering or renumbering
 * members would shift every later position.
 */
using System.Xml.Serialization;

namespace J2735
{
    public enum AllowedManeuverBit
    {
        maneuverStraightAllowed = 0,
        maneuverLeftAllowed = 1,
        maneuverRightAllowed = 2,
        maneuverUTurnAllowed = 3,
        maneuverLeftTurnOnRedAllowed = 4,
        maneuverRightTurnOnRedAllowed = 5,
        maneuverLaneChangeAllowed = 6,
        maneuverNoStoppingAllowed = 7,
        yieldAllwaysRequired = 8,
        goWithHalt = 9,
        caution = 10,
        reserved1 = 11
    }
}

/*
 * Gives bit positions for the attribute flags of eight lane kinds: vehicle, bike, crosswalk,
 * sidewalk, barrier, striping, tracked vehicle and parking. Each enum numbers its flags explicitly
 * from 0, and every one of them puts its revocable-lane flag at position 0. A position means
 * something only within its own enum. For example, fixedCycleTime sits at 3 in both the bike and
 * the crosswalk enums, but as members of separate types.
 */
using System.Xml.Serialization;


namespace J2735
{
    /// <summary>
    /// Eight flags at positions 0 to 7.
    /// </summary>
    public enum LaneAttributesVehicleBit
    {
        isVehicleRevocableLane = 0,
        isVehicleFlyOverLane = 1,
        hovLaneUseOnly = 2,
        restrictedToBusUse = 3,
        restrictedToTaxiUse = 4,
        restrictedFromPublicUse = 5,
        hasIRbeaconCoverage = 6,
        permissionOnRequest = 7
    }

    /// <summary>
    /// Seven flags at positions 0 to 6.
    /// </summary>
    public enum LaneAttributesBikeBit
    {
        bikeRevocableLane = 0,
        pedestrianUseAllowed = 1,
        isBikeFlyOverLane = 2,
        fixedCycleTime = 3,
        biDirectionalCycleTimes = 4,
        isolatedByBarrier = 5,
        unsignalizedSegmentsPresent = 6
    }

    /// <summary>
    /// Nine flags at positions 0 to 8.
    /// </summary>
    public enum LaneAttributesCrosswalkBit
    {
        crosswalkRevocableLane = 0,
        bicyleUseAllowed = 1,
        isXwalkFlyOverLane = 2,
        fixedCycleTime = 3,
        biDirectionalCycleTimes = 4,
        hasPushToWalkButton = 5,
        audioSupport = 6,
        rfSignalRequestPresent = 7,
        unsignalizedSegmentsPresent = 8
    }

    /// <summary>
    /// Only four flags, at positions 0 to 3.
    /// </summary>
    public enum LaneAttributesSidewalkBit
    {
        sidewalkRevocableLane = 0,
        bicyleUseAllowed = 1,
        isSidewalkFlyOverLane = 2,
        walkBikes = 3
    }

    /// <summary>
    /// Ten flags at positions 0 to 9, the widest range of these enums.
    /// </summary>
    public enum LaneAttributesBarrierBit
    {
        medianRevocableLane = 0,
        median = 1,
        whiteLineHashing = 2,
        stripedLines = 3,
        doubleStripedLines = 4,
        trafficCones = 5,
        constructionBarrier = 6,
        trafficChannels = 7,
        lowCurbs = 8,
        highCurbs = 9
    }

    /// <summary>
    /// Six flags at positions 0 to 5.
    /// </summary>
    public enum LaneAttributesStripingBit
    {
        stripeToConnectingLanesRevocableLane = 0,
        stripeDrawOnLeft = 1,
        stripeDrawOnRight = 2,
        stripeToConnectingLanesLeft = 3,
        stripeToConnectingLanesRight = 4,
        stripeToConnectingLanesAhead = 5
    }

    /// <summary>
    /// Five flags at positions 0 to 4.
    /// </summary>
    public enum LaneAttributesTrackedVehicleBit
    {
        specRevocableLane = 0,
        specCommuterRailRoadTrack = 1,
        specLightRailRoadTrack = 2,
        specHeavyRailRoadTrack = 3,
        specOtherRailType = 4
    }


    /// <summary>
    /// Seven flags at positions 0 to 6.
    /// </summary>
    public enum LaneAttributesParkingBit
    {
        parkingRevocableLane = 0,
        parallelParkingInUse = 1,
        headInParkingInUse = 2,
        doNotParkZone = 3,
        parkingForBusUse = 4,
        parkingForTaxiUse = 5,
        noPublicParkingUse = 6
    }
}

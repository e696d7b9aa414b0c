namespace J2735
{
    /// <summary>
    /// Holds the default lane settings. The bit-string defaults are all zeros, so a new lane has no
    /// shared modes and no attribute flags set.
    /// </summary>
    public class J2735Constants
    {
        /// <summary>
        /// The default lane type for newly created lane nodes is vehicle.
        /// </summary>
        public const ItemChoiceType DEFAULT_LANE_TYPE = ItemChoiceType.vehicle;

        /// <summary>
        /// The default value for 'sharedWith' field (all zero bits).
        /// </summary>
        public const string DEFAULT_LANE_SHARED_WITH = "0000000000";

        /// <summary>
        /// The default value for vehicle lane 'Attribute' field (all zero bits).
        /// </summary>
        public const string DEFAULT_VEHICLE_LANE_ATTRIBUTE = "00000000";

        /// <summary>
        /// The default value for non-vehicle lane 'Attribute' field (all zero bits).
        /// </summary>
        public const string DEFAULT_OTHER_LANE_ATTRIBUTE = "0000000000000000";
    }
}

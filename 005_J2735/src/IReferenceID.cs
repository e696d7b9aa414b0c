namespace J2735
{
    public interface IReferenceID
    {
        /// <summary>
        /// J2735 RoadRegulatorID
        /// </summary>
        ushort? Region { get; set; }

        /// <summary>
        /// Id is required, while Region may be null. Duplicate checks compare the pair through the
        /// implementation's equality.
        /// </summary>
        ushort Id { get; set; }
    }
}

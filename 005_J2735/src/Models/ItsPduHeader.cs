/*
 * Header of a MAPEM message; CreateItsPduHeader fills protocolVersion and messageID from these
 * constants and leaves stationID at its default of 0.
 */
namespace J2735.Models
{
    //    ItsPduHeader-header: SEQUENCE
    // {
    // ┌---- protocolVersion INTEGER : 2
    // |     messageID       INTEGER : 5
    // |     stationID       Integer (0..4294967295)
    // └---- }
    public class ItsPduHeader
    {
        public const uint CURRENT_VERSION = 2;
        public const uint MAPEM_MESSAGEID = 5;

        public uint protocolVersion { get; set; }
        public uint messageID { get; set; }
        public uint stationID { get; set; }
    }
}

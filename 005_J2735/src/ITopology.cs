using System.Xml.Serialization;
using System.ComponentModel.DataAnnotations;
using APIMapControl;

namespace J2735
{
    /// <summary>
    /// Topology of one map area. Members under the extensions region are used by this program in
    /// addition to the message fields.
    /// </summary>
    public interface ITopology
    {
        string Name { get; set; }

        IReferenceID ReferenceId { get; set; }

        /// <summary>
        /// A byte, so it only holds 0..255.
        /// </summary>
        byte Revision { get; set; }

        string CountryCode { get; set; }

        Position3D RefPoint { get; set; }

        /// <summary>
        /// An unsigned 16-bit value; 0 is representable.
        /// </summary>
        ushort LaneWidth { get; set; }

        SpeedLimitList SpeedLimits { get; set; }

        ILaneList LaneSet { get; set; }

        LocationPlan LocationPlan { get; set; }

        // following are not defined in J2735, but required to work in our program
        #region extensions

        byte DefaultNewLaneID { get; }

        byte DefaultNewConnectionID { get; }

        bool Editing { get; set; }

        MapType MapType { get; set; }

        /// <summary>
        /// Writes the Topo to a file
        /// </summary>
        /// <param name="location">Location to write Topo to. Should exist</param>
        void Write(string location);
        #endregion extensions
    }
}

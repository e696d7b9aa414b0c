using System.Xml.Serialization;

namespace J2735
{
    /// <summary>
    /// Topo Object
    /// </summary>
    public interface ITopologyObject
    {
        /// <summary>
        /// Set by the owner so that children can reach their container.
        /// </summary>
        ITopologyObject Parent { get; set; }

        /// <summary>
        /// Sets all calculated properties to 'null' and all default values to 'defaultvalue'
        /// </summary>
        void StripForExport();


    }
}

// Stand-in for BruTile: a WMTS tile matrix set as XmlSerializer fills it, written from this repository's callers.
using System.Xml.Serialization;

namespace BruTile.Wmts.Generated
{
    /// <summary>
    /// A TileMatrixSet of the Contents section: its CRS and its zoom levels.
    /// </summary>
    [XmlType(Namespace = WmtsNamespaces.Wmts)]
    public class TileMatrixSet
    {
        [XmlElement("Identifier", Namespace = WmtsNamespaces.Ows)]
        public CodeType Identifier { get; set; }

        /// <summary>
        /// The CRS as written, e.g. "urn:ogc:def:crs:EPSG::3857".
        /// </summary>
        [XmlElement("SupportedCRS", Namespace = WmtsNamespaces.Ows)]
        public string SupportedCRS { get; set; }

        [XmlElement("TileMatrix", Namespace = WmtsNamespaces.Wmts)]
        public TileMatrix[] TileMatrix { get; set; }
    }

    /// <summary>
    /// One zoom level of a tile matrix set.
    /// </summary>
    [XmlType(Namespace = WmtsNamespaces.Wmts)]
    public class TileMatrix
    {
        [XmlElement("Identifier", Namespace = WmtsNamespaces.Ows)]
        public CodeType Identifier { get; set; }

        [XmlElement("ScaleDenominator", Namespace = WmtsNamespaces.Wmts)]
        public double ScaleDenominator { get; set; }
    }
}

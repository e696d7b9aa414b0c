// Stand-in for BruTile: the WMTS 1.0.0 capabilities classes that XmlSerializer fills, written from this repository's callers.
using System.Xml.Serialization;

namespace BruTile.Wmts.Generated
{
    /// <summary>
    /// The XML namespaces of a WMTS 1.0.0 GetCapabilities document.
    /// </summary>
    internal static class WmtsNamespaces
    {
        public const string Wmts = "http://www.opengis.net/wmts/1.0";
        public const string Ows = "http://www.opengis.net/ows/1.1";
    }

    /// <summary>
    /// The root of a WMTS GetCapabilities response, read with
    /// <c>new XmlSerializer(typeof(Capabilities)).Deserialize(...)</c>. Only the parts the
    /// program reads are mapped; every other element is skipped.
    /// </summary>
    [XmlRoot("Capabilities", Namespace = WmtsNamespaces.Wmts)]
    [XmlType(Namespace = WmtsNamespaces.Wmts)]
    public class Capabilities
    {
        [XmlElement("ServiceIdentification", Namespace = WmtsNamespaces.Ows)]
        public ServiceIdentification ServiceIdentification { get; set; }

        [XmlElement("Contents", Namespace = WmtsNamespaces.Wmts)]
        public ContentsType Contents { get; set; }
    }

    /// <summary>
    /// ows:ServiceIdentification; a title or abstract may be given once per language.
    /// </summary>
    [XmlType(Namespace = WmtsNamespaces.Ows)]
    public class ServiceIdentification
    {
        [XmlElement("Title", Namespace = WmtsNamespaces.Ows)]
        public LanguageStringType[] Title { get; set; }

        [XmlElement("Abstract", Namespace = WmtsNamespaces.Ows)]
        public LanguageStringType[] Abstract { get; set; }
    }

    /// <summary>
    /// An ows text in one language (ows:Title, ows:Abstract).
    /// </summary>
    [XmlType(Namespace = WmtsNamespaces.Ows)]
    public class LanguageStringType
    {
        [XmlText]
        public string Value { get; set; }
    }

    /// <summary>
    /// An ows identifier (ows:Identifier).
    /// </summary>
    [XmlType(Namespace = WmtsNamespaces.Ows)]
    public class CodeType
    {
        [XmlText]
        public string Value { get; set; }
    }

    /// <summary>
    /// The Contents section: the layers and the tile matrix sets they refer to.
    /// </summary>
    [XmlType(Namespace = WmtsNamespaces.Wmts)]
    public class ContentsType
    {
        [XmlElement("Layer", Namespace = WmtsNamespaces.Wmts)]
        public LayerType[] Layers { get; set; }

        [XmlElement("TileMatrixSet", Namespace = WmtsNamespaces.Wmts)]
        public TileMatrixSet[] TileMatrixSet { get; set; }
    }
}

// Stand-in for BruTile: a WMTS layer and its parts as XmlSerializer fills them, written from this repository's callers.
using System.Xml.Serialization;

namespace BruTile.Wmts.Generated
{
    /// <summary>
    /// One Layer of the Contents section.
    /// </summary>
    [XmlType(Namespace = WmtsNamespaces.Wmts)]
    public class LayerType
    {
        [XmlElement("Title", Namespace = WmtsNamespaces.Ows)]
        public LanguageStringType[] Title { get; set; }

        [XmlElement("Identifier", Namespace = WmtsNamespaces.Ows)]
        public CodeType Identifier { get; set; }

        [XmlElement("Style", Namespace = WmtsNamespaces.Wmts)]
        public Style[] Style { get; set; }

        [XmlElement("TileMatrixSetLink", Namespace = WmtsNamespaces.Wmts)]
        public TileMatrixSetLink[] TileMatrixSetLink { get; set; }

        /// <summary>
        /// Extra sample dimensions (e.g. time); null when the layer has none.
        /// </summary>
        [XmlElement("Dimension", Namespace = WmtsNamespaces.Wmts)]
        public Dimension[] Dimension { get; set; }

        /// <summary>
        /// The RESTful URL templates of the layer; null when it has none.
        /// </summary>
        [XmlElement("ResourceURL", Namespace = WmtsNamespaces.Wmts)]
        public URLTemplateType[] ResourceURL { get; set; }
    }

    [XmlType(Namespace = WmtsNamespaces.Wmts)]
    public class Style
    {
        [XmlElement("Identifier", Namespace = WmtsNamespaces.Ows)]
        public CodeType Identifier { get; set; }
    }

    /// <summary>
    /// Names a tile matrix set (by its identifier) in which the layer is offered.
    /// </summary>
    [XmlType(Namespace = WmtsNamespaces.Wmts)]
    public class TileMatrixSetLink
    {
        [XmlElement("TileMatrixSet", Namespace = WmtsNamespaces.Wmts)]
        public string TileMatrixSet { get; set; }
    }

    /// <summary>
    /// A Dimension element; the program only counts them.
    /// </summary>
    [XmlType(Namespace = WmtsNamespaces.Wmts)]
    public class Dimension
    {
    }

    /// <summary>
    /// A ResourceURL: a URL template with placeholders such as {TileMatrix}, {TileRow},
    /// {TileCol}, {Style} and {TileMatrixSet}.
    /// </summary>
    [XmlType(Namespace = WmtsNamespaces.Wmts)]
    public class URLTemplateType
    {
        /// <summary>
        /// The MIME type of the resource, e.g. "image/png".
        /// </summary>
        [XmlAttribute("format")]
        public string format { get; set; }

        [XmlAttribute("resourceType")]
        public URLTemplateTypeResourceType resourceType { get; set; }

        [XmlAttribute("template")]
        public string template { get; set; }
    }

    /// <summary>
    /// What a ResourceURL delivers: tiles or feature information.
    /// </summary>
    [XmlType(Namespace = WmtsNamespaces.Wmts)]
    public enum URLTemplateTypeResourceType
    {
        tile,
        FeatureInfo
    }
}

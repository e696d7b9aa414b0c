// Stand-in for SharpKml (SharpKml.Core): the kml root element, written from this repository's callers.
using SharpKml.Base;
using System.Xml;

namespace SharpKml.Dom
{
    /// <summary>
    /// The root &lt;kml&gt; element holding one feature, usually a Document.
    /// </summary>
    public class Kml : Element
    {
        public Feature Feature { get; set; }

        internal override void WriteTo(XmlWriter writer)
        {
            writer.WriteStartElement("kml", KmlXml.KmlNamespace);
            // Declared once here so that gx: extension elements further down need no declaration
            // of their own.
            writer.WriteAttributeString("xmlns", KmlXml.GxPrefix, null, KmlXml.GxNamespace);
            KmlXml.WriteElement(writer, Feature);
            writer.WriteEndElement();
        }
    }
}

// Stand-in for SharpKml (SharpKml.Core): the KML Object base with its id, written from this repository's callers.
using SharpKml.Base;
using System.Xml;

namespace SharpKml.Dom
{
    /// <summary>
    /// An element that may carry an id attribute, so that a styleUrl "#id" can point at it.
    /// </summary>
    public abstract class KmlObject : Element
    {
        public string Id { get; set; }

        /// <summary>
        /// The KML 2.2 element name, e.g. "Placemark".
        /// </summary>
        internal abstract string KmlName { get; }

        /// <summary>
        /// Writes the child elements in the order KML 2.2 defines for this element.
        /// </summary>
        internal abstract void WriteChildren(XmlWriter writer);

        internal override void WriteTo(XmlWriter writer)
        {
            writer.WriteStartElement(KmlName, KmlXml.KmlNamespace);
            if (Id != null)
            {
                writer.WriteAttributeString("id", Id);
            }
            WriteChildren(writer);
            writer.WriteEndElement();
        }
    }
}

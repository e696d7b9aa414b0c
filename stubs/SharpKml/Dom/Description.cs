// Stand-in for SharpKml (SharpKml.Core): the description of a feature, written from this repository's callers.
using SharpKml.Base;
using System.Xml;

namespace SharpKml.Dom
{
    /// <summary>
    /// The &lt;description&gt; text of a feature; newlines are kept as they are.
    /// </summary>
    public class Description : Element
    {
        public string Text { get; set; }

        internal override void WriteTo(XmlWriter writer)
        {
            writer.WriteElementString("description", KmlXml.KmlNamespace, Text ?? string.Empty);
        }
    }
}

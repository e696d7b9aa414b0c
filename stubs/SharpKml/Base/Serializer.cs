// Stand-in for SharpKml (SharpKml.Core): writes a KML tree as KML 2.2 XML, written from this repository's callers.
using System.IO;
using System.Text;
using System.Xml;

namespace SharpKml.Base
{
    /// <summary>
    /// Writes an element and everything below it as UTF-8 KML 2.2 XML.
    /// </summary>
    public class Serializer
    {
        /// <summary>
        /// Writes at the stream's current position and leaves the stream open for the caller.
        /// </summary>
        public void Serialize(Element root, Stream stream)
        {
            var settings = new XmlWriterSettings
            {
                Encoding = new UTF8Encoding(false),
                Indent = true,
                CloseOutput = false
            };
            using (XmlWriter writer = XmlWriter.Create(stream, settings))
            {
                writer.WriteStartDocument();
                root.WriteTo(writer);
                writer.WriteEndDocument();
            }
            stream.Flush();
        }
    }
}

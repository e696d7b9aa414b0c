// Stand-in for SharpKml (SharpKml.Core): a feature with a geometry, written from this repository's callers.
using SharpKml.Base;
using System.Xml;

namespace SharpKml.Dom
{
    public class Placemark : Feature
    {
        public Geometry Geometry { get; set; }

        internal override string KmlName
        {
            get { return "Placemark"; }
        }

        internal override void WriteChildren(XmlWriter writer)
        {
            base.WriteChildren(writer);
            KmlXml.WriteElement(writer, Geometry);
        }
    }
}

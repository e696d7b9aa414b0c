// Stand-in for SharpKml (SharpKml.Core): the base of every KML element, written from this repository's callers.
using System.Xml;

namespace SharpKml.Base
{
    /// <summary>
    /// A node of the KML tree. Each element writes itself as KML 2.2 XML; <see cref="Serializer"/>
    /// starts the writing at the root.
    /// </summary>
    public abstract class Element
    {
        internal abstract void WriteTo(XmlWriter writer);
    }
}

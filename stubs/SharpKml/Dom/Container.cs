// Stand-in for SharpKml (SharpKml.Core): Container, Document and Folder, written from this repository's callers.
using System.Collections.Generic;
using System.Xml;

namespace SharpKml.Dom
{
    /// <summary>
    /// A feature holding other features, written after its own fields in the order added.
    /// </summary>
    public abstract class Container : Feature
    {
        private readonly List<Feature> features = new List<Feature>();

        public void AddFeature(Feature feature)
        {
            features.Add(feature);
        }

        internal override void WriteChildren(XmlWriter writer)
        {
            base.WriteChildren(writer);
            foreach (Feature feature in features)
            {
                feature.WriteTo(writer);
            }
        }
    }

    public class Document : Container
    {
        internal override string KmlName
        {
            get { return "Document"; }
        }
    }

    public class Folder : Container
    {
        internal override string KmlName
        {
            get { return "Folder"; }
        }
    }
}

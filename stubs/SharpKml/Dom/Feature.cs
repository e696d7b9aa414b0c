// Stand-in for SharpKml (SharpKml.Core): the common part of Document, Folder and Placemark, written from this repository's callers.
using SharpKml.Base;
using System;
using System.Collections.Generic;
using System.Xml;

namespace SharpKml.Dom
{
    /// <summary>
    /// A named item of the KML tree with its description, style reference and inline styles.
    /// </summary>
    public abstract class Feature : KmlObject
    {
        private readonly List<StyleSelector> styles = new List<StyleSelector>();

        public string Name { get; set; }

        /// <summary>
        /// Whether a viewer shows the item expanded; null leaves &lt;open&gt; out.
        /// </summary>
        public bool? Open { get; set; }

        public Description Description { get; set; }

        /// <summary>
        /// The style to use, usually "#id" of a Style or StyleMap in the same document.
        /// </summary>
        public Uri StyleUrl { get; set; }

        /// <summary>
        /// The styles defined inside this feature, in the order they were added.
        /// </summary>
        public IEnumerable<StyleSelector> Styles
        {
            get { return styles; }
        }

        public void AddStyle(StyleSelector style)
        {
            styles.Add(style);
        }

        public bool RemoveStyle(StyleSelector style)
        {
            return styles.Remove(style);
        }

        internal override void WriteChildren(XmlWriter writer)
        {
            // Order from the KML 2.2 schema: name, open, description, styleUrl, StyleSelector*.
            KmlXml.WriteElement(writer, "name", Name);
            KmlXml.WriteElement(writer, "open", Open);
            KmlXml.WriteElement(writer, Description);
            KmlXml.WriteElement(writer, "styleUrl", StyleUrl);
            foreach (StyleSelector style in styles)
            {
                style.WriteTo(writer);
            }
        }
    }
}

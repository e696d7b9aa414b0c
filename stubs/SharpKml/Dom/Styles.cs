// Stand-in for SharpKml (SharpKml.Core): Style, StyleMap and their sub-styles, written from this repository's callers.
using SharpKml.Base;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;

namespace SharpKml.Dom
{
    /// <summary>
    /// Base of Style and StyleMap; both are referred to by "#id".
    /// </summary>
    public abstract class StyleSelector : KmlObject
    {
    }

    /// <summary>
    /// Display style of a feature. Unset sub-styles are left out.
    /// </summary>
    public class Style : StyleSelector
    {
        public IconStyle Icon { get; set; }

        public LabelStyle Label { get; set; }

        public LineStyle Line { get; set; }

        internal override string KmlName
        {
            get { return "Style"; }
        }

        internal override void WriteChildren(XmlWriter writer)
        {
            // Order from the KML 2.2 schema: IconStyle, LabelStyle, LineStyle.
            KmlXml.WriteElement(writer, Icon);
            KmlXml.WriteElement(writer, Label);
            KmlXml.WriteElement(writer, Line);
        }
    }

    /// <summary>
    /// The KML &lt;StyleMap&gt;: a style per state (normal, highlight), each given as a Pair.
    /// </summary>
    public class StyleMapCollection : StyleSelector, IEnumerable<Pair>
    {
        private readonly List<Pair> pairs = new List<Pair>();

        public void Add(Pair pair)
        {
            pairs.Add(pair);
        }

        public IEnumerator<Pair> GetEnumerator()
        {
            return pairs.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        internal override string KmlName
        {
            get { return "StyleMap"; }
        }

        internal override void WriteChildren(XmlWriter writer)
        {
            foreach (Pair pair in pairs)
            {
                pair.WriteTo(writer);
            }
        }
    }

    public enum StyleState
    {
        Normal,
        Highlight
    }

    /// <summary>
    /// One entry of a StyleMap: the state as &lt;key&gt; and the style it uses as &lt;styleUrl&gt;.
    /// </summary>
    public class Pair : KmlObject
    {
        public StyleState? State { get; set; }

        public Uri StyleUrl { get; set; }

        internal override string KmlName
        {
            get { return "Pair"; }
        }

        internal override void WriteChildren(XmlWriter writer)
        {
            if (State.HasValue)
            {
                KmlXml.WriteElement(writer, "key", State.Value == StyleState.Highlight ? "highlight" : "normal");
            }
            KmlXml.WriteElement(writer, "styleUrl", StyleUrl);
        }
    }

    public abstract class SubStyle : KmlObject
    {
    }

    /// <summary>
    /// A sub-style with a colour; null leaves &lt;color&gt; out, so the viewer's default applies.
    /// </summary>
    public abstract class ColorStyle : SubStyle
    {
        public Color32? Color { get; set; }

        internal override void WriteChildren(XmlWriter writer)
        {
            if (Color.HasValue)
            {
                KmlXml.WriteElement(writer, "color", Color.Value.ToString());
            }
        }
    }

    public class IconStyle : ColorStyle
    {
        public double? Scale { get; set; }

        public IconLink Icon { get; set; }

        internal override string KmlName
        {
            get { return "IconStyle"; }
        }

        internal override void WriteChildren(XmlWriter writer)
        {
            // Order from the KML 2.2 schema: color, scale, Icon.
            base.WriteChildren(writer);
            KmlXml.WriteElement(writer, "scale", Scale);
            KmlXml.WriteElement(writer, Icon);
        }

        /// <summary>
        /// The icon image, written as &lt;Icon&gt;&lt;href&gt;…&lt;/href&gt;&lt;/Icon&gt;.
        /// </summary>
        public class IconLink : Element
        {
            private readonly Uri href;

            public IconLink(Uri href)
            {
                this.href = href;
            }

            internal override void WriteTo(XmlWriter writer)
            {
                writer.WriteStartElement("Icon", KmlXml.KmlNamespace);
                KmlXml.WriteElement(writer, "href", href);
                writer.WriteEndElement();
            }
        }
    }

    public class LabelStyle : ColorStyle
    {
        public double? Scale { get; set; }

        internal override string KmlName
        {
            get { return "LabelStyle"; }
        }

        internal override void WriteChildren(XmlWriter writer)
        {
            base.WriteChildren(writer);
            KmlXml.WriteElement(writer, "scale", Scale);
        }
    }

    public class LineStyle : ColorStyle
    {
        public double? Width { get; set; }

        /// <summary>
        /// Google's gx:labelVisibility extension: whether the feature's name is drawn along the
        /// line. Null leaves it out.
        /// </summary>
        public bool? LabelVisibility { get; set; }

        internal override string KmlName
        {
            get { return "LineStyle"; }
        }

        internal override void WriteChildren(XmlWriter writer)
        {
            // Order from the KML 2.2 schema: color, width, then the gx extension elements.
            base.WriteChildren(writer);
            KmlXml.WriteElement(writer, "width", Width);
            if (LabelVisibility.HasValue)
            {
                writer.WriteElementString(KmlXml.GxPrefix, "labelVisibility", KmlXml.GxNamespace, KmlXml.Format(LabelVisibility.Value));
            }
        }
    }
}

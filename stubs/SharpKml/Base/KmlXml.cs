// Stand-in for SharpKml (SharpKml.Core): the namespaces and value formats of KML 2.2, written from this repository's callers.
using System;
using System.Globalization;
using System.Xml;

namespace SharpKml.Base
{
    /// <summary>
    /// Helpers shared by the elements: the KML 2.2 namespaces and the text form of KML values
    /// (invariant culture numbers, booleans as 1/0).
    /// </summary>
    internal static class KmlXml
    {
        public const string KmlNamespace = "http://www.opengis.net/kml/2.2";
        public const string GxNamespace = "http://www.google.com/kml/ext/2.2";
        public const string GxPrefix = "gx";

        public static string Format(double value)
        {
            // "R" keeps every digit, so a reader gets back exactly the number that was written.
            return value.ToString("R", CultureInfo.InvariantCulture);
        }

        public static string Format(bool value)
        {
            return value ? "1" : "0";
        }

        public static string Format(Uri value)
        {
            // The text as given, so a relative "#id" stays "#id".
            return value.OriginalString;
        }

        public static void WriteElement(XmlWriter writer, string name, string value)
        {
            if (value != null)
            {
                writer.WriteElementString(name, KmlNamespace, value);
            }
        }

        public static void WriteElement(XmlWriter writer, string name, double? value)
        {
            if (value.HasValue)
            {
                WriteElement(writer, name, Format(value.Value));
            }
        }

        public static void WriteElement(XmlWriter writer, string name, bool? value)
        {
            if (value.HasValue)
            {
                WriteElement(writer, name, Format(value.Value));
            }
        }

        public static void WriteElement(XmlWriter writer, string name, Uri value)
        {
            if (value != null)
            {
                WriteElement(writer, name, Format(value));
            }
        }

        public static void WriteElement(XmlWriter writer, Element value)
        {
            if (value != null)
            {
                value.WriteTo(writer);
            }
        }
    }
}

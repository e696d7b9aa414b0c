using System;
using System.Xml.Serialization;

namespace J2735
{
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute()]
    public enum AltitudeConfidence
    {

        [XmlEnum("alt-000-01")]
        alt00001,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("alt-000-02")]
        alt00002,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("alt-000-05")]
        alt00005,

        /// <remarks/>
        [XmlEnum("alt-000-10")]
        alt00010,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("alt-000-20")]
        alt00020,

        /// <remarks/>
        [XmlEnum("alt-000-50")]
        alt00050,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("alt-001-00")]
        alt00100,

        /// <remarks/>
        [XmlEnum("alt-002-00")]
        alt00200,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("alt-005-00")]
        alt00500,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("alt-010-00")]
        alt01000,

        /// <remarks/>
        [XmlEnum("alt-020-00")]
        alt02000,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("alt-050-00")]
        alt05000,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("alt-100-00")]
        alt10000,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("alt-200-00")]
        alt20000,

        /// <remarks/>
        outOfRange,

        /// <remarks/>
        unavailable,
    }
}

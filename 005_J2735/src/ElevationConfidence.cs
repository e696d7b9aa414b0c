using System;
using System.Xml.Serialization;

namespace J2735
{
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute()]
    public enum ElevationConfidence
    {

        /// <remarks/>
        unavailable,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("elev-500-00")]
        elev50000,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("elev-200-00")]
        elev20000,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("elev-100-00")]
        elev10000,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("elev-050-00")]
        elev05000,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("elev-020-00")]
        elev02000,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("elev-010-00")]
        elev01000,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("elev-005-00")]
        elev00500,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("elev-002-00")]
        elev00200,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("elev-001-00")]
        elev00100,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("elev-000-50")]
        elev00050,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("elev-000-20")]
        elev00020,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("elev-000-10")]
        elev00010,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("elev-000-05")]
        elev00005,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("elev-000-02")]
        elev00002,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("elev-000-01")]
        elev00001,
    }
}

using System;
using System.Xml.Serialization;

namespace J2735
{
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute()]
    public enum AccelerationConfidence
    {

        /// <remarks/>
        unavailable,

        /// <remarks/>
        [XmlEnum("accl-100-00")]
        accl10000,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("accl-010-00")]
        accl01000,

        /// <remarks/>
        [XmlEnum("accl-005-00")]
        accl00500,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("accl-001-00")]
        accl00100,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("accl-000-10")]
        accl00010,

        /// <remarks/>
        [XmlEnum("accl-000-05")]
        accl00005,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("accl-000-01")]
        accl00001,
    }
}

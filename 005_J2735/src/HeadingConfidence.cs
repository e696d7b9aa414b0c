using System;
using System.Xml.Serialization;

namespace J2735
{
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute()]
    public enum HeadingConfidence
    {

        /// <remarks/>
        unavailable,

        /// <remarks/>
        prec10deg,

        /// <remarks/>
        prec05deg,

        /// <remarks/>
        prec01deg,

        /// <remarks/>
        [XmlEnum("prec0-1deg")]
        prec01deg1,

        /// <remarks/>
        [XmlEnum("prec0-05deg")]
        prec005deg,

        /// <remarks/>
        [XmlEnum("prec0-01deg")]
        prec001deg,

        /// <remarks/>
        [XmlEnum("prec0-0125deg")]
        prec00125deg,
    }
}

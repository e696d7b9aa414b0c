using System;
using System.Xml.Serialization;

namespace J2735
{
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute()]
    public enum DistanceUnits
    {

        /// <remarks/>
        centimeter,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("cm2-5")]
        cm25,

        /// <remarks/>
        decimeter,

        /// <remarks/>
        meter,

        /// <remarks/>
        kilometer,

        /// <remarks/>
        foot,

        /// <remarks/>
        yard,

        /// <remarks/>
        mile,
    }
}

using System;
using System.Xml.Serialization;

namespace J2735
{
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute()]
    public enum EssPrecipYesNo
    {

        /// <remarks/>
        precip,

        /// <remarks/>
        noPrecip,

        /// <remarks/>
        error,
    }
}

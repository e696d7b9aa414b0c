using System;
using System.Xml.Serialization;

namespace J2735
{
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute()]
    public enum EssPrecipSituation
    {

        /// <remarks/>
        other,

        /// <remarks/>
        unknown,

        /// <remarks/>
        noPrecipitation,

        /// <remarks/>
        unidentifiedSlight,

        /// <remarks/>
        unidentifiedModerate,

        /// <remarks/>
        unidentifiedHeavy,

        /// <remarks/>
        snowSlight,

        /// <remarks/>
        snowModerate,

        /// <remarks/>
        snowHeavy,

        /// <remarks/>
        rainSlight,

        /// <remarks/>
        rainModerate,

        /// <remarks/>
        rainHeavy,

        /// <remarks/>
        frozenPrecipitationSlight,

        /// <remarks/>
        frozenPrecipitationModerate,

        /// <remarks/>
        frozenPrecipitationHeavy,
    }
}

using System;
using System.Xml.Serialization;

namespace J2735
{
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute()]
    public enum LightbarInUse
    {

        /// <remarks/>
        unavailable,

        /// <remarks/>
        notInUse,

        /// <remarks/>
        inUse,

        /// <remarks/>
        yellowCautionLights,

        /// <remarks/>
        schooldBusLights,

        /// <remarks/>
        arrowSignsActive,

        /// <remarks/>
        slowMovingVehicle,

        /// <remarks/>
        freqStops,
    }
}

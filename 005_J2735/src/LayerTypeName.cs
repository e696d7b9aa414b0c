using System;
using System.Xml.Serialization;

namespace J2735
{
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(IncludeInSchema = false)]
    public enum LayerTypeName
    {

        /// <remarks/>
        none,

        /// <remarks/>
        mixedContent,

        /// <remarks/>
        generalMapData,

        /// <remarks/>
        intersectionData,

        /// <remarks/>
        curveData,

        /// <remarks/>
        roadwaySectionData,

        /// <remarks/>
        parkingAreaData,

        /// <remarks/>
        sharedLaneData,
    }
}

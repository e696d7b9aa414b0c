using System;
using System.Xml.Serialization;


namespace J2735
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute()]
    public enum DayOfWeek
    {

        /// <remarks/>
        unknown,

        /// <remarks/>
        monday,

        /// <remarks/>
        tuesday,

        /// <remarks/>
        wednesday,

        /// <remarks/>
        thursday,

        /// <remarks/>
        friday,

        /// <remarks/>
        saturday,

        /// <remarks/>
        sunday,
    }
}

using System;
using System.Xml.Serialization;

namespace J2735
{
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute()]
    public enum BrakeAppliedPressure
    {

        /// <remarks/>
        unavailable,

        /// <remarks/>
        minPressure,

        /// <remarks/>
        [XmlEnum("bkLvl-2")]
        bkLvl2,

        /// <remarks/>
        [XmlEnum("bkLvl-3")]
        bkLvl3,

        /// <remarks/>
        [XmlEnum("bkLvl-4")]
        bkLvl4,

        /// <remarks/>
        [XmlEnum("bkLvl-5")]
        bkLvl5,

        /// <remarks/>
        [XmlEnum("bkLvl-6")]
        bkLvl6,

        /// <remarks/>
        [XmlEnum("bkLvl-7")]
        bkLvl7,

        /// <remarks/>
        [XmlEnum("bkLvl-8")]
        bkLvl8,

        /// <remarks/>
        [XmlEnum("bkLvl-9")]
        bkLvl9,

        /// <remarks/>
        [XmlEnum("bkLvl-10")]
        bkLvl10,

        /// <remarks/>
        [XmlEnum("bkLvl-11")]
        bkLvl11,

        /// <remarks/>
        [XmlEnum("bkLvl-12")]
        bkLvl12,

        /// <remarks/>
        [XmlEnum("bkLvl-13")]
        bkLvl13,

        /// <remarks/>
        [XmlEnum("bkLvl-14")]
        bkLvl14,

        /// <remarks/>
        maxPressure,
    }
}

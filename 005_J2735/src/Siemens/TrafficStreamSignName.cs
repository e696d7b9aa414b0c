namespace J2735.Siemens
{
    using System;
    using System.Xml.Serialization;

    /// <remarks/>
    [Serializable]
    [System.ComponentModel.TypeConverter(typeof(Common.Utilities.EnumTypeConverter))]
    public enum TrafficStreamSignName
    {

        /// <remarks/>
        [XmlEnum(Name = "Unavailable")]
        Unavailable,

        /// <remarks/>
        [XmlEnum(Name = "stop-Then-Proceed")]
        stop_Then_Proceed,

        /// <remarks/>
        [XmlEnum(Name = "permissive-Movement-Allowed")]
        permissive_Movement_Allowed,

        /// <remarks/>
        [XmlEnum(Name = "protected-Movement-Allowed")]
        protected_Movement_Allowed,

        /// <remarks/>
        [XmlEnum(Name = "caution-Conflicting-Traffic")]
        caution_Conflicting_Traffic
    }
}

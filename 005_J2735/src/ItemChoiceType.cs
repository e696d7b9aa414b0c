using System;
using System.Xml.Serialization;


namespace J2735
{
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(IncludeInSchema = false)]
    [System.ComponentModel.TypeConverter(typeof(Common.Utilities.EnumTypeConverter))]
    public enum ItemChoiceType
    {

        /// <remarks/>
        bikeLane,

        /// <remarks/>
        crosswalk,

        /// <remarks/>
        median,

        /// <remarks/>
        parking,

        /// <remarks/>
        sidewalk,

        /// <remarks/>
        striping,

        /// <remarks/>
        trackedVehicle,

        /// <remarks/>
        vehicle,
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(IncludeInSchema = false)]
    public enum ItemChoiceType1
    {

        /// <remarks/>
        [XmlEnum("##any:")]
        Item,

        /// <remarks/>
        laneAngle,

        /// <remarks/>
        laneCrownPointCenter,

        /// <remarks/>
        laneCrownPointLeft,

        /// <remarks/>
        laneCrownPointRight,

        /// <remarks/>
        pathEndPointAngle,

        /// <remarks/>
        regional,

        /// <remarks/>
        speedLimits,
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(IncludeInSchema = false)]
    public enum ItemChoiceType2
    {

        /// <remarks/>
        large,

        /// <remarks/>
        small,
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(IncludeInSchema = false)]
    public enum ItemChoiceType3
    {

        /// <remarks/>
        large,

        /// <remarks/>
        small,
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(IncludeInSchema = false)]
    public enum ItemChoiceType4
    {

        /// <remarks/>
        approach,

        /// <remarks/>
        lane,
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(IncludeInSchema = false)]
    public enum ItemChoiceType5
    {

        /// <remarks/>
        termDistance,

        /// <remarks/>
        termtime,
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(IncludeInSchema = false)]
    public enum ItemChoiceType6
    {

        /// <remarks/>
        rEquip,

        /// <remarks/>
        rGroup,

        /// <remarks/>
        vGroup,
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(IncludeInSchema = false)]
    public enum ItemChoiceType7
    {

        /// <remarks/>
        [XmlEnum("##any:")]
        Item,

        /// <remarks/>
        approach,

        /// <remarks/>
        connection,

        /// <remarks/>
        lane,
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(IncludeInSchema = false)]
    public enum ItemChoiceType8
    {

        /// <remarks/>
        [XmlEnum("##any:")]
        Item,

        /// <remarks/>
        animal,

        /// <remarks/>
        human,

        /// <remarks/>
        motor,
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(IncludeInSchema = false)]
    public enum ItemChoiceType9
    {

        /// <remarks/>
        elevation,

        /// <remarks/>
        offset1,

        /// <remarks/>
        offset2,

        /// <remarks/>
        offset3,

        /// <remarks/>
        offset4,

        /// <remarks/>
        offset5,

        /// <remarks/>
        offset6,

        /// <remarks/>
        regional,
    }
}

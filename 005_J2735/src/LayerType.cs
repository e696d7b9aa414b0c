using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;

namespace J2735
{
    /// <remarks/>
    [GeneratedCode("xsd", "4.6.1055.0")]
    [Serializable()]
    [DebuggerStepThrough()]
    [DesignerCategory("code")]
    [XmlType()]
    public class LayerType
    {
        private object itemField;

        private LayerTypeName itemElementNameField;

        /// <remarks/>
        [XmlElement("none", typeof(object))]
        [XmlElement("mixedContent", typeof(object))]
        [XmlElement("generalMapData", typeof(object))]
        [XmlElement("intersectionData", typeof(object))]
        [XmlElement("curveData", typeof(object))]
        [XmlElement("roadwaySectionData", typeof(object))]
        [XmlElement("parkingAreaData", typeof(object))]
        [XmlElement("sharedLaneData", typeof(object))]
        [XmlChoiceIdentifierAttribute("ItemElementName")]
        public object Item
        {
            get
            {
                return this.itemField;
            }
            set
            {
                this.itemField = value;
            }
        }

        /// <remarks/>
        [XmlIgnore()]
        public LayerTypeName ItemElementName
        {
            get
            {
                return this.itemElementNameField;
            }
            set
            {
                this.itemElementNameField = value;
            }
        }

        public override string ToString()
        {
            return GetType().Name;
        }
    }
}

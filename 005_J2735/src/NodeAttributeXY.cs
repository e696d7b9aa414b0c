namespace J2735
{
    using System;
    using System.CodeDom.Compiler;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Xml.Serialization;

    /// <remarks/>
    [GeneratedCode("xsd", "4.6.1055.0")]
    [Serializable()]
    [DebuggerStepThrough()]
    [DesignerCategory("code")]
    [XmlType(AnonymousType = true)]
    public class NodeAttributeXY : ITopologyObject, ICloneable
    {

        private object itemField;

        private NodeAttributeXYName itemElementNameField;

        /// <remarks/>
        [XmlElementAttribute("reserved", typeof(object))]
        [XmlElementAttribute("stopLine", typeof(object))]
        [XmlElementAttribute("roundedCapStyleA", typeof(object))]
        [XmlElementAttribute("roundedCapStyleB", typeof(object))]
        [XmlElementAttribute("mergePoint", typeof(object))]
        [XmlElementAttribute("divergePoint", typeof(object))]
        [XmlElementAttribute("downstreamStopLine", typeof(object))]
        [XmlElementAttribute("downstreamStartNode", typeof(object))]
        [XmlElementAttribute("closedToTraffic", typeof(object))]
        [XmlElementAttribute("safeIsland", typeof(object))]
        [XmlElementAttribute("curbPresentAtStepOff", typeof(object))]
        [XmlElementAttribute("hydrantPresent", typeof(object))]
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
        [XmlIgnoreAttribute()]
        public NodeAttributeXYName ItemElementName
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
        [XmlIgnore]
        public ITopologyObject Parent { get; set; }
        public void StripForExport()
        {
        }

        public object Clone()
        {
            NodeAttributeXY clone = new NodeAttributeXY()
            {
                itemField = new object(),
                itemElementNameField = itemElementNameField
            };
            return clone;
        }
    }
}

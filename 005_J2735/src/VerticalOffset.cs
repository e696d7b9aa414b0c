using System.Xml.Serialization;

namespace J2735
{
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.Xml.Serialization.XmlTypeAttribute()]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("verticalOffset", IsNullable = false)]
    public class VerticalOffset
    {
        private object itemField;

        private ItemChoiceType9 itemElementNameField;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("elevation", typeof(int))]
        [System.Xml.Serialization.XmlElementAttribute("offset1", typeof(sbyte))]
        [System.Xml.Serialization.XmlElementAttribute("offset2", typeof(sbyte))]
        [System.Xml.Serialization.XmlElementAttribute("offset3", typeof(short))]
        [System.Xml.Serialization.XmlElementAttribute("offset4", typeof(short))]
        [System.Xml.Serialization.XmlElementAttribute("offset5", typeof(short))]
        [System.Xml.Serialization.XmlElementAttribute("offset6", typeof(short))]
        [System.Xml.Serialization.XmlElementAttribute("regional", typeof(VerticalOffsetRegional))]
        [System.Xml.Serialization.XmlChoiceIdentifierAttribute("ItemElementName")]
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
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public ItemChoiceType9 ItemElementName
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
    }
}

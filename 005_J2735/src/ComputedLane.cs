using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;

namespace J2735
{
    /// <summary>
    /// A lane described by an offset from a reference lane. The editor does not support it yet; it
    /// is read and written so that a message holding one keeps it.
    /// </summary>
    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [DebuggerStepThroughAttribute()]
    [DesignerCategoryAttribute("code")]
    [XmlTypeAttribute()]
    public class ComputedLane
    {
        private byte referenceLaneIdField;

        private ComputedLaneOffsetXaxis offsetXaxisField;

        private ComputedLaneOffsetYaxis offsetYaxisField;

        /// <remarks/>
        public byte referenceLaneId
        {
            get
            {
                return this.referenceLaneIdField;
            }
            set
            {
                this.referenceLaneIdField = value;
            }
        }

        /// <remarks/>
        public ComputedLaneOffsetXaxis offsetXaxis
        {
            get
            {
                return this.offsetXaxisField;
            }
            set
            {
                this.offsetXaxisField = value;
            }
        }

        /// <remarks/>
        public ComputedLaneOffsetYaxis offsetYaxis
        {
            get
            {
                return this.offsetYaxisField;
            }
            set
            {
                this.offsetYaxisField = value;
            }
        }

        public override string ToString()
        {
            return GetType().Name;
        }
    }

    /// <remarks/>
    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [DebuggerStepThroughAttribute()]
    [DesignerCategoryAttribute("code")]
    [XmlTypeAttribute(AnonymousType = true)]
    public class ComputedLaneOffsetXaxis
    {
        private short itemField;

        private ItemChoiceType2 itemElementNameField;

        /// <remarks/>
        [XmlElementAttribute("large", typeof(short))]
        [XmlElementAttribute("small", typeof(short))]
        [XmlChoiceIdentifierAttribute("ItemElementName")]
        public short Item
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
        public ItemChoiceType2 ItemElementName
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

    /// <remarks/>
    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [DebuggerStepThroughAttribute()]
    [DesignerCategoryAttribute("code")]
    [XmlTypeAttribute(AnonymousType = true)]
    public class ComputedLaneOffsetYaxis
    {
        private short itemField;

        private ItemChoiceType3 itemElementNameField;

        /// <remarks/>
        [XmlElementAttribute("large", typeof(short))]
        [XmlElementAttribute("small", typeof(short))]
        [XmlChoiceIdentifierAttribute("ItemElementName")]
        public short Item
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
        public ItemChoiceType3 ItemElementName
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

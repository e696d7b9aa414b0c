using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;

namespace J2735
{
    /// <remarks/>
    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [DebuggerStepThroughAttribute()]
    [DesignerCategoryAttribute("code")]
    [XmlTypeAttribute(AnonymousType = true)]
    public class GenericLaneRegionalSEQUENCE : System.ICloneable
    {
        /// <remarks/>
        public const byte MANDADATORY_REGION_ID = 3;

        private GenericLaneRegionalSEQUENCERegExtValue regExtValueField;

        private byte regionIdField = MANDADATORY_REGION_ID;

        public override string ToString()
        {
            return this.GetType().Name;
        }

        public object Clone()
        {
            GenericLaneRegionalSEQUENCE SEQ = new GenericLaneRegionalSEQUENCE();
            SEQ.regExtValueField = regExtValueField.Clone() as GenericLaneRegionalSEQUENCERegExtValue;
            SEQ.regionIdField = regionIdField;
            return SEQ;
        }

        /// <remarks/>
        public byte regionId
        {
            get
            {
                return this.regionIdField;
            }
            set
            {
                this.regionIdField = value;
            }
        }

        /// <remarks/>
        public GenericLaneRegionalSEQUENCERegExtValue regExtValue
        {
            get
            {
                return this.regExtValueField;
            }
            set
            {
                this.regExtValueField = value;
            }
        }
    }
}

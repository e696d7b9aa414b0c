using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;

namespace J2735
{
    /// <remarks/>
    [GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [SerializableAttribute()]
    [DebuggerStepThroughAttribute()]
    [DesignerCategoryAttribute("code")]
    [XmlTypeAttribute()]
    public class GenericLaneRegionalSEQUENCERegExtValue : System.ICloneable
    {
        private ConnectionTrajectoryaddGrpC itemField;
        private string[] textField;

        public override string ToString()
        {
            return GetType().Name;
        }

        public object Clone()
        {
            string[] text = textField == null ? null : ((string[])(textField.Clone()));

            GenericLaneRegionalSEQUENCERegExtValue regExtValue = new GenericLaneRegionalSEQUENCERegExtValue { itemField = itemField == null ? null : itemField.Clone() as ConnectionTrajectoryaddGrpC, textField = text };
            return regExtValue;
        }

        /// <remarks/>
        [XmlElement("ConnectionTrajectory-addGrpC")]
        public ConnectionTrajectoryaddGrpC Item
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
        [XmlText()]
        public string[] Text
        {
            get
            {
                return this.textField;
            }
            set
            {
                this.textField = value;
            }
        }
    }
}

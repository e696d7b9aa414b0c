using Common.Collection;
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;

namespace J2735
{
    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [DebuggerStepThroughAttribute()]
    [DesignerCategoryAttribute("code")]
    [XmlTypeAttribute()]
    public class ApproachList : AbstractArrayBackedList<Approach>
    {
        public override string ToString()
        {
            return this.GetType().Name;
        }

        /// <remarks/>
        [XmlElement("Approach")]
        public Approach[] Approach { get; set; }

        [XmlIgnore]
        public override Approach[] BackArray
        {
            get { return this.Approach; }
            set { this.Approach = value; }
        }
    }
}

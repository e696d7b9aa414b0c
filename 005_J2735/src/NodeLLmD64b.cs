using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;

namespace J2735
{
    /// <summary>
    /// A node given as absolute longitude and latitude (units of 1e-7 degree) instead of an XY offset.
    /// </summary>
    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [DebuggerStepThroughAttribute()]
    [DesignerCategoryAttribute("code")]
    [XmlTypeAttribute(TypeName = "Node-LLmD-64b")]
    public class NodeLLmD64b
    {
        private int lonField;

        private int latField;

        /// <remarks/>
        public int lon
        {
            get
            {
                return this.lonField;
            }
            set
            {
                this.lonField = value;
            }
        }

        /// <remarks/>
        public int lat
        {
            get
            {
                return this.latField;
            }
            set
            {
                this.latField = value;
            }
        }

        public override string ToString()
        {
            return GetType().Name;
        }
    }
}

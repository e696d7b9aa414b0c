using Common.Collection;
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
    [XmlTypeAttribute()]
    public class ConnectsToList : AbstractArrayBackedList<Connection>
    {
        public override string ToString()
        {
            return this.GetType().Name;
        }

        private Connection[] connectionField;

        public ConnectsToList()
        {
            this.connectionField = new Connection[] { };
        }

        /// <remarks/>
        [XmlIgnore]
        public override Connection[] BackArray
        {
            get { return this.Connection; }
            set { this.Connection = value; }
        }

        /// <remarks/>
        [XmlElement("Connection")]
        public Connection[] Connection
        {
            get
            {
                return connectionField;
            }
            set
            {
                connectionField = value;
            }
        }
    }
}

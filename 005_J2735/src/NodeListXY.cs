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
    public class NodeListXY
    {
        private object itemField;

        /// <summary>
        /// Either the lane's own nodes (NodeSetXY) or a lane computed from another one (ComputedLane).
        /// </summary>
        [XmlElementAttribute("nodes", typeof(NodeSetXY))]
        [XmlElementAttribute("computed", typeof(ComputedLane))]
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

        public override string ToString()
        {
            return GetType().Name;
        }
    }
}

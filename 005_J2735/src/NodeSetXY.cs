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
    public class NodeSetXY : AbstractArrayBackedList<NodeXY>, ICloneable
    {
        public const int MIN_SIZE = 2;
        public const int MAX_SIZE = 63;

        private NodeXY[] nodeXYField;

        public NodeSetXY()
        {
            this.nodeXYField = new NodeXY[0];
        }

        /// <remarks/>
        [XmlElementAttribute("NodeXY")]
        public NodeXY[] NodeXY
        {
            get
            {
                return this.nodeXYField;
            }
            set
            {
                this.nodeXYField = value;
            }
        }

        public override string ToString()
        {
            return GetType().Name;
        }

        #region AbstractArrayBackedList
        [XmlIgnore]
        public override NodeXY[] BackArray { get => NodeXY; set => NodeXY = value; }
        #endregion

        #region ICloneable
        public object Clone()
        {
            var nodes = new NodeXY[nodeXYField?.Length ?? 0];
            for (int i = 0; i < nodes.Length; i++)
            {
                nodes[i] = nodeXYField[i].Clone() as NodeXY;
            }
            return new NodeSetXY { nodeXYField = nodes };
        }
        #endregion
    }
}

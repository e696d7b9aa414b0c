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
    public class ConnectionTrajectoryaddGrpC : ICloneable
    {
        /// <remarks/>
        public const int MAX_NODES = 10;

        /// MiddleNode is the first node in the middle
        public const int FIRST_MIDDLE_NODE_INDEX = 3;

        /// MiddleNode is the second node in the middle
        public const int SECOND_MIDDLE_NODE_INDEX = 6;

        private NodeSetXY nodesField;
        private byte connectionIDField;

        public override string ToString()
        {
            return GetType().Name;
        }

        public object Clone()
        {
            var connectionTrajectoryaddGrpC = new ConnectionTrajectoryaddGrpC();
            connectionTrajectoryaddGrpC.nodesField = nodesField.Clone() as NodeSetXY;
            connectionTrajectoryaddGrpC.connectionIDField = connectionIDField;
            return connectionTrajectoryaddGrpC;
        }

        /// <remarks/>
        public NodeSetXY nodes
        {
            get
            {
                return this.nodesField;
            }
            set
            {
                this.nodesField = value;
            }
        }

        /// <remarks/>
        public byte connectionID
        {
            get
            {
                return this.connectionIDField;
            }
            set
            {
                this.connectionIDField = value;
            }
        }
    }
}

namespace J2735
{
    using System;
    using System.CodeDom.Compiler;
    using System.ComponentModel;
    using System.Xml.Serialization;
    using System.Collections.Generic;
    using System.Linq;
    using Common.Collection;
    using System.Xml.Schema;
    using System.Xml;
    using System.Diagnostics;

    /// <remarks/>
    [GeneratedCode("xsd", "4.6.1055.0")]
    [Serializable()]
    [DebuggerStepThrough()]
    [DesignerCategory("code")]
    public class NodeAttributeXYList : AbstractArrayBackedList<NodeAttributeXY>, ICloneable, IXmlSerializable
    {
        public const int MAX_NUMBER_OF_NODE_ATTRIBUTE = 8; // Maximum Number of Node Attributes is 8

        private NodeAttributeXY[] nodeAttributeXYField;

        [XmlIgnore]
        public NodeAttributeXY[] NodeAttributeXY
        {
            get
            {
                return this.nodeAttributeXYField;
            }
            set
            {
                this.nodeAttributeXYField = value;
            }
        }
        public override string ToString()
        {
            return GetType().Name;
        }

        // Declare the backing array for Common.Collection.AbstractArrayBackedList to wrap
        [XmlIgnore]
        public override NodeAttributeXY[] BackArray { get => NodeAttributeXY; set => NodeAttributeXY = value; }

        public NodeAttributeXYList()
        {
            NodeAttributeXY = new NodeAttributeXY[0];
        }

        public object Clone()
        {
            NodeAttributeXY[] clonedNodeAttributeSets = new NodeAttributeXY[nodeAttributeXYField.Length];
            for (int i = 0; i < nodeAttributeXYField.Length; i++)
            {
                clonedNodeAttributeSets[i] = nodeAttributeXYField[i].Clone() as NodeAttributeXY;
            }
            NodeAttributeXYList nodeAttributeXYList = new NodeAttributeXYList
            {
                nodeAttributeXYField = clonedNodeAttributeSets
            };
            return nodeAttributeXYList;
        }

        #region [ IXmlSerializable ]

        public XmlSchema GetSchema()
        {
            return null; // A null value must be returned.
        }

        public void ReadXml(XmlReader reader)
        {
            var attributes = new List<NodeAttributeXY>();
            if (reader.IsEmptyElement)
            {
                reader.Read(); // consume '<NodeAttributeXYList/>'
                return;
            }
            while (reader.Read() && reader.NodeType != XmlNodeType.EndElement)
            {
                var attribute = new NodeAttributeXY();
                // Converts string name to an enum value.
                attribute.ItemElementName = (NodeAttributeXYName)Enum.Parse(typeof(NodeAttributeXYName), reader.Name);
                attributes.Add(attribute);
            }
            if (attributes.Any())
            {
                NodeAttributeXY = attributes.ToArray();
            }

            // Force "</NodeAttributeXYList>" to be read before returning from implementation of ReadXml() method
            // Otherwise, while attempting to read the "parent" element "</NodeSetXY>", the "parent" element will not be read. Instead, the "NodeAttributeXYList" can be read once again, resulting in infinite loop.    
            reader.Read(); //force to read '</NodeAttributeXYList>'
        }

        public void WriteXml(XmlWriter writer)
        {
            if (NodeAttributeXY != null)
            {
                foreach (NodeAttributeXY attribute in NodeAttributeXY)
                {
                    writer.WriteElementString(attribute.ItemElementName.ToString(), null);
                }
            }
        }

        #endregion
    }
}

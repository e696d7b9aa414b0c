namespace J2735
{
    using System;
    using System.Diagnostics;
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute()]
    public class NodeOffsetPointXY : ITopologyObject, ICloneable
    {

        private object itemField;

        public const int MIN_OFFSET = NodeXY32b.MIN;
        public const int MAX_OFFSET = NodeXY32b.MAX;
        public const int UNKNOWN_OFFSET = NodeXY32b.UNKNOWN;

        [System.Xml.Serialization.XmlElementAttribute("node-LatLon", typeof(NodeLLmD64b))]
        [System.Xml.Serialization.XmlElementAttribute("node-XY1", typeof(NodeXY20b))]
        [System.Xml.Serialization.XmlElementAttribute("node-XY2", typeof(NodeXY22b))]
        [System.Xml.Serialization.XmlElementAttribute("node-XY3", typeof(NodeXY24b))]
        [System.Xml.Serialization.XmlElementAttribute("node-XY4", typeof(NodeXY26b))]
        [System.Xml.Serialization.XmlElementAttribute("node-XY5", typeof(NodeXY28b))]
        [System.Xml.Serialization.XmlElementAttribute("node-XY6", typeof(NodeXY32b))]
        [System.Xml.Serialization.XmlElementAttribute("regional", typeof(NodeOffsetPointXYRegional))]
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


        // Internal use only, not part of schema 
        [XmlIgnore]
        public ITopologyObject Parent { get; set; }

        public void StripForExport()
        {
            INodeXYDelta nodeXYDelta = Item as INodeXYDelta;
            this.Item = J2735Factory.CreateOptimizedNodeXYDelta(nodeXYDelta.X, nodeXYDelta.Y);
        }

        public object Clone()
        {
            Type type = this.itemField.GetType();
            var clone = Activator.CreateInstance(type);
            if (clone is INodeXYDelta && this.itemField is INodeXYDelta)
            {
                var clonedObject = clone as INodeXYDelta;
                var original = this.itemField as INodeXYDelta;
                clonedObject.X = original.X;
                clonedObject.Y = original.Y;
            }

            return new NodeOffsetPointXY()
            {
                itemField = clone
            };
        }
    }
}

namespace J2735
{
    using System;
    using System.Diagnostics;
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(TypeName="Node-XY-20b")]
    public class NodeXY20b : INodeXYDelta
    {

        private short xField;

        private short yField;

        public const int UNKNOWN = -512;
        public const int MIN = -511;
        public const int MAX = 511;

        public short x
        {
            get
            {
                return this.xField;
            }
            set
            {
                this.xField = value;
            }
        }

        public short y
        {
            get
            {
                return this.yField;
            }
            set
            {
                this.yField = value;
            }
        }
        public override string ToString()
        {
            return GetType().Name;
        }

        [XmlIgnore]
        public int X { get => x; set => x = (short)value; }

        [XmlIgnore]
        public int Y { get => y; set => y = (short)value; }
    }
}

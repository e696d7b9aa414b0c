namespace J2735
{
    using System;
    using System.Diagnostics;
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(TypeName="Node-XY-32b")]
    public class NodeXY32b : INodeXYDelta
    {

        private short xField;

        private short yField;

        public const int UNKNOWN = -32768;
        public const int MIN = -32767;
        public const int MAX = 32767;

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
        public int X
        {
            get => x;
            set
            {
                try
                {
                    x = checked((short)value);
                }
                catch (OverflowException)
                {
                    x = UNKNOWN;
                }
            }
        }

        [XmlIgnore]
        public int Y
        {
            get => y;
            set
            {
                try
                {
                    y = checked((short)value);
                }
                catch (OverflowException)
                {
                    y = UNKNOWN;
                }
            }
        }
    }
}

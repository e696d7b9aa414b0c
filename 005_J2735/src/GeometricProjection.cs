namespace J2735
{
    using System;
    using System.Xml.Serialization;
    using System.ComponentModel.DataAnnotations;
    using System.Diagnostics;
    using System.ComponentModel;
    using System.CodeDom.Compiler;

    /// <remarks/>
    [GeneratedCode("xsd", "4.6.1055.0")]
    [Serializable()]
    [DebuggerStepThrough()]
    [DesignerCategory("code")]
    [XmlType(AnonymousType = false)]
    public class GeometricProjection
    {
        private string directionField;

        private Extent extentField;

        private bool extentFieldSpecified;

        private ushort laneWidthField;

        private bool laneWidthFieldSpecified;

        private Circle circleField;

        private GeometricProjectionRegional regionalField;

        private System.Xml.XmlElement anyField;

        /// <remarks/>
        public string direction
        {
            get
            {
                return this.directionField;
            }
            set
            {
                this.directionField = value;
            }
        }

        /// <remarks/>
        public Extent extent
        {
            get
            {
                return this.extentField;
            }
            set
            {
                this.extentField = value;
            }
        }

        /// <remarks/>
        [XmlIgnore()]
        public bool extentSpecified
        {
            get
            {
                return this.extentFieldSpecified;
            }
            set
            {
                this.extentFieldSpecified = value;
            }
        }

        /// <remarks/>
        public ushort laneWidth
        {
            get
            {
                return this.laneWidthField;
            }
            set
            {
                this.laneWidthField = value;
            }
        }

        /// <remarks/>
        [XmlIgnore()]
        public bool laneWidthSpecified
        {
            get
            {
                return this.laneWidthFieldSpecified;
            }
            set
            {
                this.laneWidthFieldSpecified = value;
            }
        }

        /// <remarks/>
        public Circle circle
        {
            get
            {
                return this.circleField;
            }
            set
            {
                this.circleField = value;
            }
        }

        /// <remarks/>
        public GeometricProjectionRegional regional
        {
            get
            {
                return this.regionalField;
            }
            set
            {
                this.regionalField = value;
            }
        }

        /// <remarks/>
        [XmlAnyElement()]
        public System.Xml.XmlElement Any
        {
            get
            {
                return this.anyField;
            }
            set
            {
                this.anyField = value;
            }
        }
    }
}

namespace J2735
{
    using System;
    using System.CodeDom.Compiler;
    using System.ComponentModel.DataAnnotations;
    using System.Diagnostics;
    using System.ComponentModel;
    using System.Xml.Serialization;
    using System.Xml;

    [GeneratedCode("xsd", "4.6.1055.0")]
    [Serializable()]
    [DebuggerStepThrough()]
    [DesignerCategory("code")]
    [XmlType(AnonymousType = false)]
    public class NodeAttributeSetXY : ITopologyObject, ICloneable
    {
        public const short MIN_DWIDTH = -511;
        public const short MAX_DWIDTH = 511;

        public const short MIN_DELEVATION = -511;
        public const short MAX_DELEVATION = 511;

        private NodeAttributeXYList localNodeField;

        private SegmentAttributeXYList disabledField;

        private SegmentAttributeXYList enabledField;

        private LaneDataAttributeList dataField;

        private short dWidthField;

        private bool dWidthFieldSpecified;

        private short dElevationField;

        private bool dElevationFieldSpecified;

        private NodeAttributeSetXYRegional regionalField;

        private System.Xml.XmlElement anyField;

        public NodeAttributeXYList localNode
        {
            get
            {
                return this.localNodeField;
            }
            set
            {
                this.localNodeField = value;
            }
        }

        [MinLength(1)]
        [MaxLength(8)]
        public SegmentAttributeXYList disabled
        {
            get
            {
                return this.disabledField;
            }
            set
            {
                this.disabledField = value;
            }
        }

        [MinLength(1)]
        [MaxLength(8)]
        public SegmentAttributeXYList enabled
        {
            get
            {
                return this.enabledField;
            }
            set
            {
                this.enabledField = value;
            }
        }

        public LaneDataAttributeList data
        {
            get
            {
                return this.dataField;
            }
            set
            {
                this.dataField = value;
            }
        }

        /// <summary>
        /// in units of 0.01 meter
        /// </summary>
        [Range(typeof(short), "-512", "511")]
        public short dWidth
        {
            get
            {
                return this.dWidthField;
            }
            set
            {
                this.dWidthField = value;
            }
        }

        [XmlIgnore()]
        public bool dWidthSpecified
        {
            get
            {
                return this.dWidthFieldSpecified;
            }
            set
            {
                this.dWidthFieldSpecified = value;
            }
        }

        /// <summary>
        /// in units of 0.01 meters
        /// </summary>
        [Range(typeof(short), "-512", "511")]
        public short dElevation
        {
            get
            {
                return this.dElevationField;
            }
            set
            {
                this.dElevationField = value;
            }
        }

        [XmlIgnore()]
        public bool dElevationSpecified
        {
            get
            {
                return this.dElevationFieldSpecified;
            }
            set
            {
                this.dElevationFieldSpecified = value;
            }
        }

        public NodeAttributeSetXYRegional regional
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
        public override string ToString()
        {
            return GetType().Name;
        }

        [XmlIgnore]
        public ITopologyObject Parent { get; set; }

        public void StripForExport()
        {
            if (dWidth == 0)
            {
                dWidthSpecified = false;
            }

            if (dElevation == 0)
            {
                dElevationSpecified = false;
            }
        }

        public bool ShouldSerializedata()
        {
            return dataField != null && ( dataField.ShouldSerializeLaneDataAttribute() || dataField.ShouldSerializespeedLimits());
        }

        public object Clone()
        {
            NodeAttributeSetXY nodeAttributeSetXY = new NodeAttributeSetXY
            {
                localNodeField = localNodeField?.Clone() as NodeAttributeXYList,
                disabledField = disabledField?.Clone() as SegmentAttributeXYList,
                enabledField = enabledField?.Clone() as SegmentAttributeXYList,
                dWidthField = dWidthField,
                dWidthFieldSpecified = dWidthFieldSpecified,
                dElevationField = dElevationField,
                dElevationFieldSpecified = dElevationFieldSpecified,
                dataField = dataField?.Clone() as LaneDataAttributeList,
                regionalField = regionalField,
                anyField = anyField?.CloneNode(true) as System.Xml.XmlElement
            };

            return nodeAttributeSetXY;
        }
    }
}

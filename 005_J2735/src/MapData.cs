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
    public class MapData
    {
        private byte msgIssueRevisionField;

        private LayerType layerTypeField;

        private byte layerIDField;

        private bool layerIDFieldSpecified;

        private IntersectionGeometryList intersectionsField;

        private RoadSegmentList roadSegmentsField;

        private RestrictionClassList restrictionListField;

        /// <remarks/>
        [System.ComponentModel.DataAnnotations.RangeAttribute(typeof(byte), "0", "127")]
        public byte msgIssueRevision
        {
            get
            {
                return this.msgIssueRevisionField;
            }
            set
            {
                this.msgIssueRevisionField = value;
            }
        }

        /// <remarks/>
        public LayerType layerType
        {
            get
            {
                return this.layerTypeField;
            }
            set
            {
                this.layerTypeField = value;
            }
        }

        /// <remarks/>
        [System.ComponentModel.DataAnnotations.RangeAttribute(typeof(byte), "0", "100")]
        public byte layerID
        {
            get
            {
                return this.layerIDField;
            }
            set
            {
                this.layerIDField = value;
            }
        }

        /// <remarks/>
        [XmlIgnoreAttribute()]
        public bool layerIDSpecified
        {
            get
            {
                return this.layerIDFieldSpecified;
            }
            set
            {
                this.layerIDFieldSpecified = value;
            }
        }

        /// <remarks/>
        public IntersectionGeometryList intersections
        {
            get
            {
                return this.intersectionsField;
            }
            set
            {
                this.intersectionsField = value;
            }
        }

        /// <remarks/>
        public RoadSegmentList roadSegments
        {
            get
            {
                return this.roadSegmentsField;
            }
            set
            {
                this.roadSegmentsField = value;
            }
        }

        /// <remarks/>
        public RestrictionClassList restrictionList
        {
            get
            {
                return this.restrictionListField;
            }
            set
            {
                this.restrictionListField = value;
            }
        }

        public override string ToString()
        {
            return GetType().Name;
        }
    }
}

namespace J2735
{
    using System;
    using System.Xml.Serialization;
    using System.Diagnostics;
    using System.ComponentModel;
    using System.CodeDom.Compiler;
    /// <remarks/>
    [GeneratedCode("xsd", "4.6.1055.0")]
    [Serializable()]
    [DebuggerStepThrough()]
    [DesignerCategory("code")]
    [XmlType(AnonymousType = false)]
    public class ValidRegion
    {
        private string directionField;

        private Extent extentField;

        private bool extentFieldSpecified;

        private ValidRegionArea areaField;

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
        public ValidRegionArea area
        {
            get
            {
                return this.areaField;
            }
            set
            {
                this.areaField = value;
            }
        }
    }
}

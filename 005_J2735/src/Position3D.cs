using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;
using J2735.Serialization;

namespace J2735
{
    /// <remarks/>
    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [DebuggerStepThroughAttribute()]
    [DesignerCategoryAttribute("code")]
    [XmlTypeAttribute()]
    public class Position3D : ITopologyObject
    {
        private int latField;

        private int longField;

        private int elevationField;

        private bool elevationFieldSpecified;

        /// <summary>
        /// Latitude in units of 1e-7 degree.
        /// </summary>
        [System.ComponentModel.DataAnnotations.RangeAttribute(-900000000, 900000001)]
        public int lat
        {
            get
            {
                return this.latField;
            }
            set
            {
                this.latField = value;
            }
        }

        /// <summary>
        /// Longitude in units of 1e-7 degree.
        /// </summary>
        [System.ComponentModel.DataAnnotations.RangeAttribute(-1799999999, 1800000001)]
        public int @long
        {
            get
            {
                return this.longField;
            }
            set
            {
                this.longField = value;
            }
        }

        /// <summary>
        /// Elevation in units of 0.1 m.
        /// </summary>
        [System.ComponentModel.DataAnnotations.RangeAttribute(-4096, 61439)]
        public int elevation
        {
            get
            {
                return this.elevationField;
            }
            set
            {
                this.elevationField = value;
            }
        }

        /// <remarks/>
        [XmlIgnore()]
        public bool elevationSpecified
        {
            get
            {
                return this.elevationFieldSpecified;
            }
            set
            {
                this.elevationFieldSpecified = value;
            }
        }

        public override string ToString()
        {
            return GetType().Name;
        }

        #region Convenience Properties
        [XmlIgnore]
        public int Latitude { get => lat; set => lat = value; }

        [XmlIgnore]
        public int Longitude { get => @long; set => @long = value; }

        [XmlIgnore]
        public int Elevation { get => elevation; set { elevation = value; elevationSpecified = true; } }
        #endregion

        #region Verified coordinates (program data, kept in the topology file only)
        [XerIgnore]
        public int VerifiedLatitude { get; set; }

        [XmlIgnore]
        public bool VerifiedLatitudeSpecified { get; set; }

        [XerIgnore]
        public int VerifiedLongitude { get; set; }

        [XmlIgnore]
        public bool VerifiedLongitudeSpecified { get; set; }

        [XerIgnore]
        public int VerifiedElevation { get; set; }

        [XmlIgnore]
        public bool VerifiedElevationSpecified { get; set; }
        #endregion

        #region ITopologyObject
        [XmlIgnore]
        public ITopologyObject Parent { get; set; }

        public void StripForExport() { /* no op */ }
        #endregion
    }
}

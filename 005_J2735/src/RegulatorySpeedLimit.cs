namespace J2735
{
    using System.CodeDom.Compiler;
    using System.ComponentModel.DataAnnotations.Schema;
    using System.Xml.Serialization;

    /// <remarks/>
    [GeneratedCode("xsd", "4.6.1055.0")]
    [System.Serializable()]
    [System.Diagnostics.DebuggerStepThrough()]
    [System.ComponentModel.DesignerCategory("code")]
    [System.Xml.Serialization.XmlType(AnonymousType = false)]
    public class RegulatorySpeedLimit : ITopologyObject, System.ICloneable
    {
        public const double METER_PER_SEC_0_02 = 0.02;
        public const double METER_PER_SEC_OVER_KM_PER_H = 3.6;
        public const int MIN_VELOCITY = 0;
        public const int MAX_VELOCITY = 8190;

        private SpeedLimitType typeField;

        private ushort speedField;

        /// <remarks/>
        public SpeedLimitType type
        {
            get
            {
                return this.typeField;
            }
            set
            {
                this.typeField = value;
            }
        }

        /// <remarks/>
        public ushort speed
        {
            get
            {
                return this.speedField;
            }
            set
            {
                this.speedField = value;
            }
        }
        public override string ToString()
        {
            return GetType().Name;
        }
        
        public object Clone()
        {
            return this.MemberwiseClone();
        }

        [XmlIgnore]
        public ITopologyObject Parent { get; set; }

        public void StripForExport()
        {
        }
    }
}

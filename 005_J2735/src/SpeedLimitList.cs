namespace J2735
{
    using System;
    using System.CodeDom.Compiler;
    using System.Diagnostics;
    using System.Xml.Serialization;
    using Common.Collection;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel;

    /// <remarks/>
    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [Serializable()]
    [DebuggerStepThrough()]
    [DesignerCategory("code")]
    [XmlType(AnonymousType = false)]
    public class SpeedLimitList : AbstractArrayBackedList<RegulatorySpeedLimit>
    {
        public const int MIN_SIZE = 1;
        public const int MAX_SIZE = 9;

        private RegulatorySpeedLimit[] regulatorySpeedLimitField;

        /// <remarks/>
        [XmlElement("RegulatorySpeedLimit")]
        public RegulatorySpeedLimit[] RegulatorySpeedLimit
        {
            get
            {
                return this.regulatorySpeedLimitField;
            }
            set
            {
                this.regulatorySpeedLimitField = value;
            }
        }
        public override string ToString()
        {
            return GetType().Name;
        }

        // Declare the backing array for Common.Collection.AbstractArrayBackedList to wrap 
        [XmlIgnore]
        public override RegulatorySpeedLimit[] BackArray { get => RegulatorySpeedLimit; set => RegulatorySpeedLimit = value; }

    }
}

using System.Xml.Serialization;

namespace J2735
{
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.Xml.Serialization.XmlTypeAttribute()]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class SpecialVehicleExtensions
    {
        private EmergencyDetails vehicleAlertsField;

        private EventDescription descriptionField;

        private TrailerData trailersField;

        private System.Xml.XmlElement anyField;

        /// <remarks/>
        public EmergencyDetails vehicleAlerts
        {
            get
            {
                return this.vehicleAlertsField;
            }
            set
            {
                this.vehicleAlertsField = value;
            }
        }

        /// <remarks/>
        public EventDescription description
        {
            get
            {
                return this.descriptionField;
            }
            set
            {
                this.descriptionField = value;
            }
        }

        /// <remarks/>
        public TrailerData trailers
        {
            get
            {
                return this.trailersField;
            }
            set
            {
                this.trailersField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAnyElementAttribute()]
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

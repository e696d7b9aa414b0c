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
    public class ConnectingLane : ICloneable
    {
        [XerIgnore]
        public string AllowedManeuvers { get; set; }

        public override string ToString()
        {
            return GetType().Name;
        }

        public object Clone()
        {
            ConnectingLane lane = new ConnectingLane { laneField = laneField, maneuverField = maneuverField, AllowedManeuvers = AllowedManeuvers };
            return lane;
        }

        /// <remarks/>
        public byte lane
        {
            get
            {
                return this.laneField;
            }
            set
            {
                this.laneField = value;
            }
        }

        /// <remarks/>
        public string maneuver
        {
            get
            {
                return this.maneuverField;
            }
            set
            {
                this.maneuverField = value;
            }
        }

        private byte laneField;

        private string maneuverField;
    }
}

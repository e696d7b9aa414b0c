/*
 * Builds the per-connection traffic stream configuration. TrafficStreamFactory copies a
 * Connection's target lane, its optional primary and secondary signal groups and its static sign
 * into a TrafficStreamConfigData. A signal group number of 0 means absent and leaves that group
 * null. The sign is serialized as an element with empty content whose name comes from ItemName.
 * The sign and the static regulations can be cloned.
 */
using J2735.Serialization;
using System;

namespace J2735.Siemens
{
    public class TrafficStreamConfigData
    {
        public byte refLaneId { get; set; }
        public byte refConnectTo { get; set; }
        public byte intersectionPart { get; set; }
        public TrafficStreamSignalGroups signalGroups { get; set; }
        public TrafficStreamStaticRegulations staticRegulations { get; set; }
    }

    public class TrafficStreamFactory
    {
        /// <summary>
        /// Both signal groups start empty (passed as zero), and each is filled from conn only when
        /// its Specified flag is set. conn.StaticRegulations and its sign must be non-null.
        /// intersectionPart is always 0.
        /// </summary>
        public static TrafficStreamConfigData CreateTrafficStreamConfigData(byte refLaneId, Connection conn)
        {
            var trafficStreamConfig = new TrafficStreamConfigData
            {
                refLaneId = refLaneId,
                refConnectTo = conn.connectingLane.lane,
                intersectionPart = 0,
                signalGroups = CreateTrafficStreamSignalGroups(0, 0),
                staticRegulations = CreateTrafficStreamStaticRegulations(conn.StaticRegulations.sign.ItemName)
            };

            if(conn.signalGroupSpecified)
            {
                trafficStreamConfig.signalGroups.primary = new TrafficStreamSignalGroup(conn.signalGroup);
            }
            if (conn.SecondarySignalGroupSpecified)
            {
                trafficStreamConfig.signalGroups.secondary = new TrafficStreamSignalGroup(conn.SecondarySignalGroup);
            }

            return trafficStreamConfig;
        }

        public static TrafficStreamSignalGroups CreateTrafficStreamSignalGroups(byte primarySignalGroup, byte secondarySignalGroup)
        {
            return new TrafficStreamSignalGroups(primarySignalGroup, secondarySignalGroup);
        }

        public static TrafficStreamStaticRegulations CreateTrafficStreamStaticRegulations(TrafficStreamSignName signName)
        {
            return new TrafficStreamStaticRegulations() { sign = CreateTrafficStreamSign(signName) };
        }

        public static TrafficStreamSign CreateTrafficStreamSign(TrafficStreamSignName signName)
        {
            return new TrafficStreamSign() { ItemName = signName };
        }
    }

    public class TrafficStreamSign : ICloneable
    {
        private TrafficStreamSignName itemNameField;
        /// <summary>
        /// XmlChoiceIdentifier makes the serializer take the element name from ItemName; Item only
        /// supplies the empty content.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("Unavailable", typeof(string))]
        [System.Xml.Serialization.XmlElementAttribute("stop-Then-Proceed", typeof(string))]
        [System.Xml.Serialization.XmlElementAttribute("permissive-Movement-Allowed", typeof(string))]
        [System.Xml.Serialization.XmlElementAttribute("protected-Movement-Allowed", typeof(string))]
        [System.Xml.Serialization.XmlElementAttribute("caution-Conflicting-Traffic", typeof(string))]
        [System.Xml.Serialization.XmlChoiceIdentifierAttribute("ItemName")]
        public object Item { get; set; }

        [System.Xml.Serialization.XmlIgnoreAttribute]
        public TrafficStreamSignName ItemName
        {
            get
            {
                return this.itemNameField;
            }
            set
            {
                // Setting the name also resets Item to an empty string, so the chosen element is
                // written without content.
                this.itemNameField = value;
                this.Item = "";
            }
        }

        public object Clone()
        {
            // Copies only the name; Item is reset to empty rather than copied.
            return new TrafficStreamSign() { ItemName = this.ItemName, Item = "" };
        }
    }

    public class TrafficStreamSignalGroup
    {
        public byte vt { get; set; }

        /// <summary>
        /// The parameterless constructors let XmlSerializer create these types.
        /// </summary>
        public TrafficStreamSignalGroup()
        {
        }

        public TrafficStreamSignalGroup(byte vt)
        {
            this.vt = vt;
        }
    }

    public class TrafficStreamSignalGroups
    {
        public TrafficStreamSignalGroup primary { get; set; }
        public TrafficStreamSignalGroup secondary { get; set; }

        public TrafficStreamSignalGroups()
        {
        }

        /// <summary>
        /// A value of 0 leaves the group null. Example: (5, 0) gives primary.vt 5 and no secondary.
        /// </summary>
        public TrafficStreamSignalGroups(byte primarySignalGroup, byte secondarySignalGroup)
        {
            if(0 < primarySignalGroup)
            {
                primary = new TrafficStreamSignalGroup(primarySignalGroup);
            }
            if (0 < secondarySignalGroup)
            {
                secondary = new TrafficStreamSignalGroup(secondarySignalGroup);
            }
        }
    }

    public class TrafficStreamStaticRegulations : ICloneable
    {
        public TrafficStreamSign sign { get; set; }

        public object Clone()
        {
            TrafficStreamStaticRegulations clone = new TrafficStreamStaticRegulations();
            // Deep-copies the sign; a null sign throws here.
            clone.sign = this.sign.Clone() as TrafficStreamSign;
            return clone;
        }
    }


}

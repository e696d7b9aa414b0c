/*
 * Serializable snapshot combining a DDateTime, three integer values and nested speed, accuracy and
 * confidence objects.
 */
using System;
using System.Xml.Serialization;

namespace J2735
{
    [Serializable]
    public class FullPositionVector
    {
        public DDateTime utcTime { get; set; }
        public int @long { get; set; }
        public int lat { get; set; }
        public int elevation { get; set; }
        /// <summary>
        /// Only elevation, heading and timeConfidence are optional via Specified flags; null
        /// reference-typed properties are simply omitted.
        /// </summary>
        [XmlIgnore]
        public bool elevationSpecified { get; set; }

        public ushort heading { get; set; }
        [XmlIgnore]
        public bool headingSpecified { get; set; }

        public TransmissionAndSpeed speed { get; set; }
        public PositionalAccuracy posAccuracy { get; set; }

        public TimeConfidence timeConfidence { get; set; }
        [XmlIgnore]
        public bool timeConfidenceSpecified { get; set; }

        public PositionConfidenceSet posConfidence { get; set; }
        public SpeedandHeadingandThrottleConfidence speedConfidence { get; set; }

        /// <summary>
        /// Catches an element that matches no property above, keeping it when the object is
        /// serialized again.
        /// </summary>
        [XmlAnyElement]
        public System.Xml.XmlElement Any { get; set; }
    }
}

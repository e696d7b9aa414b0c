/*
 * Serializable date-time record of seven optional numeric fields, each paired with an XmlIgnore'd
 * Specified flag.
 */
using System;
using System.Xml.Serialization;

namespace J2735
{
    [Serializable]
    public class DDateTime
    {
        public ushort year { get; set; }
        /// <summary>
        /// XmlSerializer writes year only when this is true and sets it true after reading year, so
        /// a zero year is otherwise omitted.
        /// </summary>
        [XmlIgnore]
        public bool yearSpecified { get; set; }

        public byte month { get; set; }
        [XmlIgnore]
        public bool monthSpecified { get; set; }

        public byte day { get; set; }
        [XmlIgnore]
        public bool daySpecified { get; set; }

        public byte hour { get; set; }
        [XmlIgnore]
        public bool hourSpecified { get; set; }

        public byte minute { get; set; }
        [XmlIgnore]
        public bool minuteSpecified { get; set; }

        public ushort second { get; set; }
        [XmlIgnore]
        public bool secondSpecified { get; set; }

        /// <summary>
        /// Unlike the other fields, offset is signed.
        /// </summary>
        public short offset { get; set; }
        [XmlIgnore]
        public bool offsetSpecified { get; set; }
    }
}

/*
 * Serializable container pairing a starting FullPositionVector with a point list, a status string
 * and one unmatched XML element.
 */
using System;
using System.Xml.Serialization;

namespace J2735
{
    [Serializable]
    public class PathHistory
    {
        public FullPositionVector initialPosition { get; set; }
        public string currGNSSstatus { get; set; }
        public PathHistoryPointList crumbData { get; set; }
        [XmlAnyElement]
        public System.Xml.XmlElement Any { get; set; }
    }
}

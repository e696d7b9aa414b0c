/*
 * Integer value with a confidence; XmlSerializer needs the public parameterless constructor.
 */
using System;
using System.Xml.Serialization;

namespace J2735
{
    [Serializable]
    public class Altitude
    {
        public int value { get; set; }
        public AltitudeConfidence confidence { get; set; }
        public Altitude()
        {
        }
    }
}

using APIMapControl;
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;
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
    public class Approach : ITopologyObject, ICloneable
    {
        /// <summary>
        /// Human-readable name
        /// </summary>
        [XerIgnore]
        public string Name { get; set; }

        /// <summary>
        /// IntersectionReferenceID.id assigned to lane.
        /// </summary>
        [XerIgnore]
        public byte ApproachID { get; set; }

        /// <summary>
        /// Points that make up a polygon for the maneuver application.
        /// </summary>
        [XerIgnore]
        public List<Point> PolygonPoints { get; set; }

        public Approach()
        {
            PolygonPoints = new List<Point>();
        }

        public override string ToString()
        {
            return $"{GetType().Name} ({ApproachID})";
        }

        [XmlIgnore]
        public ITopologyObject Parent { get; set; }

        public void StripForExport()
        {
        }

        public object Clone()
        {
            var approach = new Approach { ApproachID = ApproachID, Name = Name, PolygonPoints = PolygonPoints == null ? null : new List<Point>(PolygonPoints) };
            return approach;
        }
    }
}

namespace J2735
{
    using System;
    using System.CodeDom.Compiler;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Xml.Serialization;

    /// <remarks/>
    [GeneratedCode("xsd", "4.6.1055.0")]
    [Serializable()]
    [DebuggerStepThrough()]
    [DesignerCategory("code")]
    [XmlType(AnonymousType = true)]
    public class SegmentAttributeXY : ITopologyObject, ICloneable
    {

        private object itemField;

        private SegmentAttributeXYName itemElementNameField;

        /// <remarks/>
        [XmlElementAttribute("reserved", typeof(object))]
        [XmlElementAttribute("doNotBlock", typeof(object))]
        [XmlElementAttribute("whiteLine", typeof(object))]
        [XmlElementAttribute("mergingLaneLeft", typeof(object))]
        [XmlElementAttribute("mergingLaneRight", typeof(object))]
        [XmlElementAttribute("curbOnLeft", typeof(object))]
        [XmlElementAttribute("curbOnRight", typeof(object))]
        [XmlElementAttribute("loadingzoneOnLeft", typeof(object))]
        [XmlElementAttribute("loadingzoneOnRight", typeof(object))]
        [XmlElementAttribute("turnOutPointOnLeft", typeof(object))]
        [XmlElementAttribute("turnOutPointOnRight", typeof(object))]
        [XmlElementAttribute("adjacentParkingOnLeft", typeof(object))]
        [XmlElementAttribute("adjacentParkingOnRight", typeof(object))]
        [XmlElementAttribute("adjacentBikeLaneOnLeft", typeof(object))]
        [XmlElementAttribute("adjacentBikeLaneOnRight", typeof(object))]
        [XmlElementAttribute("sharedBikeLane", typeof(object))]
        [XmlElementAttribute("bikeBoxInFront", typeof(object))]
        [XmlElementAttribute("transitStopOnLeft", typeof(object))]
        [XmlElementAttribute("transitStopOnRight", typeof(object))]
        [XmlElementAttribute("transitStopInLane", typeof(object))]
        [XmlElementAttribute("sharedWithTrackedVehicle", typeof(object))]
        [XmlElementAttribute("safeIsland", typeof(object))]
        [XmlElementAttribute("lowCurbsPresent", typeof(object))]
        [XmlElementAttribute("rumbleStripPresent", typeof(object))]
        [XmlElementAttribute("audibleSignalingPresent", typeof(object))]
        [XmlElementAttribute("adaptiveTimingPresent", typeof(object))]
        [XmlElementAttribute("rfSignalRequestPresent", typeof(object))]
        [XmlElementAttribute("partialCurbIntrusion", typeof(object))]
        [XmlElementAttribute("taperToLeft", typeof(object))]
        [XmlElementAttribute("taperToRight", typeof(object))]
        [XmlElementAttribute("taperToCenterLine", typeof(object))]
        [XmlElementAttribute("parallelParking", typeof(object))]
        [XmlElementAttribute("headInParking", typeof(object))]
        [XmlElementAttribute("freeParking", typeof(object))]
        [XmlElementAttribute("timeRestrictionsOnParking", typeof(object))]
        [XmlElementAttribute("costToPark", typeof(object))]
        [XmlElementAttribute("midBlockCurbPresent", typeof(object))]
        [XmlElementAttribute("unEvenPavementPresent", typeof(object))]
        [XmlChoiceIdentifierAttribute("ItemElementName")]
        public object Item
        {
            get
            {
                return this.itemField;
            }
            set
            {
                this.itemField = value;
            }
        }

        /// <remarks/>
        [XmlIgnoreAttribute()]
        public SegmentAttributeXYName ItemElementName
        {
            get
            {
                return this.itemElementNameField;
            }
            set
            {
                this.itemElementNameField = value;
            }
        }

        public override string ToString()
        {
            return GetType().Name;
        }

        [XmlIgnore]
        public ITopologyObject Parent { get; set; }

        public void StripForExport()
        {
        }

        public object Clone()
        {
            SegmentAttributeXY clone = new SegmentAttributeXY()
            {
                itemField = new object(),
                itemElementNameField = itemElementNameField
            };
            return clone;
        }
    }
}

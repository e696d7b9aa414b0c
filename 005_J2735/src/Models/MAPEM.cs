/*
 * Root object that is XML-serialized when a MAPEM is exported: header, map data and optional
 * traffic streams, preceded by the export comments. The exportComments strings are held outside
 * serialization and turned into XML comment nodes by the ExportComment property.
 */
using J2735.Siemens;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;

namespace J2735.Models
{
    public class MAPEM
    {
        /// <summary>
        /// Each string in exportComments becomes an XML comment node; XmlAnyElement makes the
        /// serializer write those nodes as they are, so they appear as XML comments rather than
        /// elements. The empty setter discards anything a deserializer supplies.
        /// </summary>
        [XmlAnyElement("ExportComment")]
        public XmlComment[] ExportComment
        {
            get
            {
                if (exportComments != null)
                {
                    // The document is only a factory for the comment nodes and is not kept.
                    XmlDocument doc = new XmlDocument();
                    return exportComments.Select(x => doc.CreateComment(x)).ToArray();
                }
                else
                    return new XmlComment[0];
            }
            set { }
        }

        // ItsPduHeader-header: SEQUENCE
        // {
        // ┌---- protocolVersion INTEGER : 2
        // |     messageID       INTEGER : 5
        // |     stationID       Integer (0..4294967295)
        // └---- }
        public ItsPduHeader header { get; set; }

        // MapData-map: SEQUENCE
        // {
        // |
        // ├---- IntersectionGeometryList-intersections : SEQUENCE
        // |     ┌---- IntersectionGeometry-intersectionGeometry : SEQUENCE
        // |     |     {
        // |     |     └---- reference to Topology Description
        // |     |     }
        // |     └---- RoadSegmentList-roadSegments            : SEQUENCE
        // |           ┌---- RoadSegment-roadSegment             : SEQUENCE
        // |           |     {
        // |           |     └---- reference to Topology Description
        // |           |     }
        // |           └---- ................
        // ├---- MinuteOfTheYear-adjustedRevisionTimestamp   Integer (0..1051199)
        // ├---- DescriptiveName-name
        // ├---- RestrictionClassList-restrictionList
        // └---- ................
        public MapData map { get; set; }
        /// <summary>
        /// Taken from MapMessageModel.TrafficStreams, which is null when no stream was found.
        /// </summary>
        public List<TrafficStreamConfigData> trafficStreams { get; set; }

        /// <summary>
        /// Only the source strings; the serialized form goes through ExportComment.
        /// </summary>
        [XmlIgnore]
        public string[] exportComments { get; set; }
    }
}

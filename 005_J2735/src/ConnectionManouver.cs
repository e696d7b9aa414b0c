using J2735.Serialization;
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;
using System.Linq;
using GeoJSON.Net.Geometry;
using Common.Utilities;
using Newtonsoft.Json.Linq;
using Geo = GeoJSON.Net.Geometry;
using J2735.Exceptions;

namespace J2735
{
    [System.Serializable()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute()]
    public class RestrictionUserType : ITopologyObject, ICloneable
    {
        
        private object itemField;

        private RestrictionAppliesTo itemElementNameField;
       
        [System.Xml.Serialization.XmlElementAttribute("none")]
        [System.Xml.Serialization.XmlElementAttribute("equippedTransit")]
        [System.Xml.Serialization.XmlElementAttribute("equippedTaxis")]
        [System.Xml.Serialization.XmlElementAttribute("equippedOther")]
        [System.Xml.Serialization.XmlElementAttribute("emissionCompliant")]
        [System.Xml.Serialization.XmlElementAttribute("equippedBicycle")]
        [System.Xml.Serialization.XmlElementAttribute("weightCompliant")]
        [System.Xml.Serialization.XmlElementAttribute("heightCompliant")]
        [System.Xml.Serialization.XmlElementAttribute("pedestrians")]
        [System.Xml.Serialization.XmlElementAttribute("slowMovingPersons")]
        [System.Xml.Serialization.XmlElementAttribute("wheelchairUsers")]
        [System.Xml.Serialization.XmlElementAttribute("visualDisabilities")]
        [System.Xml.Serialization.XmlElementAttribute("audioDisabilities")]
        [System.Xml.Serialization.XmlElementAttribute("otherUnknownDisabilities")]
        [System.Xml.Serialization.XmlChoiceIdentifierAttribute("ItemElementName")]
        public object Item
        {
            get { return this.itemField; }
            set
            {
                if (value is RestrictionAppliesTo)
                {
                    ItemElementName = (RestrictionAppliesTo)value;
                    this.itemField = ItemElementName;
                }
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public RestrictionAppliesTo ItemElementName
        {
            get { return this.itemElementNameField; }
            set { this.itemElementNameField = value; }
        }

        public override string ToString()
        {
            return GetType().Name;
        }


        #region ITopologyObject

            [XmlIgnore]
            public ITopologyObject Parent { get; set; }
            public void StripForExport() { /* no op */ }

        #endregion


        #region ICloneable
        public object Clone()
        {
            RestrictionUserType clone = new RestrictionUserType
            {
                Item = Item
            };

            return clone;
        }
        #endregion
    }

    [System.Serializable()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class RestrictionUserTypeList : Common.Collection.AbstractArrayBackedList<J2735.RestrictionUserType>, System.Xml.Serialization.IXmlSerializable
    {
        
        private RestrictionUserType[] restrictionUserTypeField;

        private const string BASIC_TYPE_ELEMENT = "basicType";

        private const string REGIONAL_ELEMENT = "regional";
        
        [System.Xml.Serialization.XmlElementAttribute("RestrictionUserType")]
        public RestrictionUserType[] RestrictionUserType
        {
            get
            {
                return this.restrictionUserTypeField;
            }
            set
            {
                this.restrictionUserTypeField = value;
            }
        }

        public override string ToString()
        {
            return GetType().Name;
        }


        #region AbstractArrayBackedList
        [XmlIgnore]
        public override RestrictionUserType[] BackArray { get => RestrictionUserType; set => RestrictionUserType = value; }
        #endregion


        #region IXmlSerializable

        public System.Xml.Schema.XmlSchema GetSchema()
        {
            return null;
        }

        public void ReadXml(System.Xml.XmlReader reader)
        {     
            var tmpList = new List<RestrictionUserType>();
            if (reader.IsEmptyElement) { reader.Read(); return; }

            while (reader.Read() && reader.NodeType != System.Xml.XmlNodeType.EndElement)
            {
                var tmp = new RestrictionUserType();

                if (BASIC_TYPE_ELEMENT.Equals(reader.Name))
                {
                    if (!reader.Read() || reader.NodeType == System.Xml.XmlNodeType.EndElement)
                    {
                        continue;
                    }
                    tmp.Item = Enum.Parse(typeof(RestrictionAppliesTo), reader.Name);
                    while (reader.Read() && reader.NodeType != System.Xml.XmlNodeType.EndElement && !BASIC_TYPE_ELEMENT.Equals(reader.Name)) ;
                }
                else if (REGIONAL_ELEMENT.Equals(reader.Name))
                {
                    if (!reader.IsEmptyElement)
                    {
                        var depth = reader.Depth;
                        while (reader.Read() && !(reader.NodeType == System.Xml.XmlNodeType.EndElement && reader.Depth == depth)) ;
                    }
                    continue;
                }
                tmpList.Add(tmp);
            }

            if (tmpList.Any())
            {
                BackArray = tmpList.ToArray();
            }
            reader.Read();
        }

        public void WriteXml(System.Xml.XmlWriter writer)
        {
            if (this.BackArray != null)
            {
                foreach (var userType in BackArray)
                {
                    writer.WriteStartElement(BASIC_TYPE_ELEMENT);
                    writer.WriteElementString(userType.Item.ToString(), null);
                    writer.WriteEndElement();
                }
            }
        }
        #endregion
    }

    [System.Serializable()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute()]
    public class RestrictionClassAssignment
    {
        
        private byte idField;
        
        private RestrictionUserTypeList usersField;
        
        public byte id
        {
            get
            {
                return this.idField;
            }
            set
            {
                this.idField = value;
            }
        }
        
        public RestrictionUserTypeList users
        {
            get
            {
                return this.usersField;
            }
            set
            {
                this.usersField = value;
            }
        }
    }

    [System.Serializable()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute()]
    public class RestrictionClassList
    {
        
        private RestrictionClassAssignment[] restrictionClassAssignmentField;
        
        [System.Xml.Serialization.XmlElementAttribute("RestrictionClassAssignment")]
        public RestrictionClassAssignment[] RestrictionClassAssignment
        {
            get
            {
                return this.restrictionClassAssignmentField;
            }
            set
            {
                this.restrictionClassAssignmentField = value;
            }
        }
    }

    [System.Serializable()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute()]
    public class DataParameters
    {
        
        private string processMethodField;
        
        private string processAgencyField;
        
        private string lastCheckedDateField;
        
        private string geoidUsedField;
        
        private System.Xml.XmlElement anyField;
        
        public string processMethod
        {
            get
            {
                return this.processMethodField;
            }
            set
            {
                this.processMethodField = value;
            }
        }
        
        public string processAgency
        {
            get
            {
                return this.processAgencyField;
            }
            set
            {
                this.processAgencyField = value;
            }
        }
        
        public string lastCheckedDate
        {
            get
            {
                return this.lastCheckedDateField;
            }
            set
            {
                this.lastCheckedDateField = value;
            }
        }
        
        public string geoidUsed
        {
            get
            {
                return this.geoidUsedField;
            }
            set
            {
                this.geoidUsedField = value;
            }
        }
        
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

    
    [Serializable()]
    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [DebuggerStepThroughAttribute()]
    [DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute()]
    public class RoadLaneSetList : Common.Collection.AbstractArrayBackedList<GenericLane>, ILaneList
    {
        
        private GenericLane[] genericLaneField;
        
        [XmlElement("GenericLane")]
        public GenericLane[] GenericLane
        {
            get
            {
                return this.genericLaneField;
            }
            set
            {
                this.genericLaneField = value;
            }
        }

        public override string ToString()
        {
            return GetType().Name;
        }

        #region AbstractArrayBackedList
        [XmlIgnore]
        public override GenericLane[] BackArray { get => GenericLane; set => GenericLane = value; }
        #endregion
    }

    [Serializable()]
    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [DebuggerStepThroughAttribute()]
    [DesignerCategoryAttribute("code")]
    [XmlType()]
    public class LaneAttributes : ICloneable
    {
        
        private string directionalUseField;
        
        private string sharedWithField;

        private LaneTypeAttributes laneTypeField;

        private LaneAttributesRegional regionalField;

        private const int INGRESS_PATH_BIT = 0;
        private const int EGRESS_PATH_BIT = 1;

        public string directionalUse
        {
            get
            {
                return this.directionalUseField;
            }
            set
            {
                this.directionalUseField = value;
            }
        }
        
        public string sharedWith
        {
            get
            {
                return this.sharedWithField;
            }
            set
            {
                this.sharedWithField = value;
            }
        }

        public LaneTypeAttributes laneType
        {
            get
            {
                return this.laneTypeField;
            }
            set
            {
                this.laneTypeField = value;
            }
        }

        public LaneAttributesRegional regional
        {
            get
            {
                return this.regionalField;
            }
            set
            {
                this.regionalField = value;
            }
        }

        public override string ToString()
        {
            return GetType().Name;
        }

        #region ICloneable
        public object Clone()
        {
            var clone = new LaneAttributes
            {
                directionalUseField = directionalUseField,
                sharedWithField = sharedWithField,
                laneTypeField = laneTypeField.Clone() as LaneTypeAttributes
            };

            return clone;
        }
        #endregion

        #region Convenience Properties
        [XmlIgnore]
        public ItemChoiceType LaneType
        {
            get => laneType.ItemElementName;
            set
            {
                laneType.ItemElementName = value;
                laneType.Item = "";
            }
        }

        [XmlIgnore]
        public bool IngressPath
        {
            get
            {
                var ret = false;
                try
                {
                    var bitStr = directionalUse.Substring(INGRESS_PATH_BIT, 1);
                    if (bitStr != null && bitStr.Equals("1")) ret = true;
                }
                catch (NullReferenceException nex)
                {
                    Common.Logger.GetLog().Debug("directionalUse is uninitialized");
                } catch (ArgumentOutOfRangeException aoex)
                {
                    Common.Logger.GetLog().Debug("directionalUse is uninitialized");
                }

                return ret;
            }
            set
            {
                if (directionalUse == null) directionalUse = "00";

                var bitArry = directionalUse.ToCharArray();
                bitArry[INGRESS_PATH_BIT] = value ? '1' : '0';
                directionalUse = new string(bitArry);
            }
        }

        [XmlIgnore]
        public bool EgressPath
        {
            get
            {
                var ret = false;
                try
                {
                    var bitStr = directionalUse.Substring(EGRESS_PATH_BIT, 1);
                    if (bitStr != null && bitStr.Equals("1")) ret = true;
                }
                catch (NullReferenceException nex)
                {
                    Common.Logger.GetLog().Debug("directionalUse is uninitialized");
                }
                catch (ArgumentOutOfRangeException aoex)
                {
                    Common.Logger.GetLog().Debug("directionalUse is uninitialized");
                }

                return ret;
            }
            set
            {
                if (directionalUse == null) directionalUse = "00";

                var bitArry = directionalUse.ToCharArray();
                bitArry[EGRESS_PATH_BIT] = value ? '1' : '0';
                directionalUse = new string(bitArry);
            }
        }
        #endregion
    }

    [Serializable()]
    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [DebuggerStepThroughAttribute()]
    [DesignerCategoryAttribute("code")]
    [XmlType()]
    public class LaneTypeAttributes : ICloneable
    {
        
        private object itemField;
        
        private ItemChoiceType itemElementNameField;
        
        [XmlElement("bikeLane", typeof(string))]
        [XmlElement("crosswalk", typeof(string))]
        [XmlElement("median", typeof(string))]
        [XmlElement("parking", typeof(string))]
        [XmlElement("sidewalk", typeof(string))]
        [XmlElement("striping", typeof(string))]
        [XmlElement("trackedVehicle", typeof(string))]
        [XmlElement("vehicle", typeof(string))]
        [XmlChoiceIdentifier("ItemElementName")]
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
        
        [XmlIgnore()]
        public ItemChoiceType ItemElementName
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

        #region ICloneable
        public object Clone()
        {
            var clone = new LaneTypeAttributes
            {
                itemField = itemField,
                itemElementNameField = itemElementNameField
            };

            return clone;
        }
        #endregion
    }

    [Serializable()]
    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [DebuggerStepThroughAttribute()]
    [DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute()]
    public class RoadSegment : AbstractTopology
    {
        
        private string nameField;
        
        private RoadSegmentReferenceID idField;
        
        private byte revisionField;
        
        private Position3D refPointField;
        
        private ushort laneWidthField;
        
        private bool laneWidthFieldSpecified;

        private SpeedLimitList speedLimitsField;

        private RoadLaneSetList roadLaneSetField;

        private RoadSegmentRegional regionalField;

        private System.Xml.XmlElement anyField;
        
        public string name
        {
            get
            {
                return this.nameField;
            }
            set
            {
                this.nameField = value;
            }
        }

        public RoadSegmentReferenceID id
        {
            get
            {
                return this.idField;
            }
            set
            {
                this.idField = value;
            }
        }

        public byte revision
        {
            get
            {
                return this.revisionField;
            }
            set
            {
                this.revisionField = value;
            }
        }
        
        public Position3D refPoint
        {
            get
            {
                return this.refPointField;
            }
            set
            {
                this.refPointField = value;
            }
        }
        
        public ushort laneWidth
        {
            get
            {
                return this.laneWidthField;
            }
            set
            {
                this.laneWidthField = value;
            }
        }
        
        [XmlIgnore()]
        public bool laneWidthSpecified
        {
            get
            {
                return this.laneWidthFieldSpecified;
            }
            set
            {
                this.laneWidthFieldSpecified = value;
            }
        }

        public SpeedLimitList speedLimits
        {
            get
            {
                return this.speedLimitsField;
            }
            set
            {
                this.speedLimitsField = value;
            }
        }

        public RoadLaneSetList roadLaneSet
        {
            get
            {
                return this.roadLaneSetField;
            }
            set
            {
                this.roadLaneSetField = value;
            }
        }

        [Serialization.XerIgnore]
        public RoadSegmentRegional regional
        {
            get
            {
                return this.regionalField;
            }
            set
            {
                this.regionalField = value;
            }
        }
        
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

        public override string ToString()
        {
            return GetType().Name;
        }

        #region AbstractTopology
        [XmlIgnore]
        public override string Name { get => name; set => name = value; }

        [XmlIgnore]
        public override IReferenceID ReferenceId
        {
            get => id;
            set
            {
                if (value == null) return;
                if (id == null) id = new RoadSegmentReferenceID();
                id.Region = value.Region;
                id.Id = value.Id;
            }
        }

        [XmlIgnore]
        public override byte Revision { get => revision; set => revision = value; }

        [XmlIgnore]
        public override Position3D RefPoint { get => refPoint; set => refPoint = value; }

        [XmlIgnore]
        public override ushort LaneWidth { get => laneWidth; set { laneWidth = value; laneWidthSpecified = true; } }

        [XmlIgnore]
        public override SpeedLimitList SpeedLimits { get => speedLimits; set => speedLimits = value; }
        [XmlIgnore]
        public bool regionalSpecified { get { return regional != null; } }

        [XmlIgnore]
        public override ILaneList LaneSet
        {
            get => roadLaneSet;
            set
            {
                if (value is RoadLaneSetList li)
                    roadLaneSet = li;
                else
                    throw new InvalidTopologyException("Expecting RoadLaneSetList type");
            }
        }

        [Serialization.XerIgnore]
        public override ApproachList ApproachSet {
            get;
            set;
        }

        [XmlIgnore]
        public override string CountryCode
        {
            get
            {
                var retVal = string.Empty;
                var numOfStrings = regional.countryCode.Length / 5;
                for (var i = 0; i < numOfStrings; i++)
                {
                    var bitStr = regional.countryCode.Substring(5 * i, 5);
                    if (Common.ITA2.ITA2Helper.BitStringToCharDictionary.TryGetValue(bitStr, out char c))
                    {
                        retVal += c.ToString();
                    }
                }
                return retVal;
            }
            set
            {
                var retVal = string.Empty; // 5 bit encoding = 32 possible chars
                value = value.ToUpper();
                for (var i = 0; i < value.Length; i++)
                {
                    if (Common.ITA2.ITA2Helper.CharToBitStringDictionary.TryGetValue(value[i], out string bitStr))
                    {
                        retVal += bitStr;
                    }
                }
                regional.countryCode = retVal;
            }
        }
        #endregion
    }

    [Serializable()]
    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [DebuggerStepThroughAttribute()]
    [DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute()]
    public class RoadSegmentList
    {
        
        private RoadSegment[] roadSegmentField;
        
        [System.Xml.Serialization.XmlElementAttribute("RoadSegment")]
        public RoadSegment[] RoadSegment
        {
            get
            {
                return this.roadSegmentField;
            }
            set
            {
                this.roadSegmentField = value;
            }
        }
    }

    [Serializable()]
    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [DebuggerStepThroughAttribute()]
    [DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute()]
    public class SignalControlZone
    {
        
        private SignalControlZoneZone zoneField;
        
        private System.Xml.XmlElement anyField;
        
        public SignalControlZoneZone zone
        {
            get
            {
                return this.zoneField;
            }
            set
            {
                this.zoneField = value;
            }
        }
        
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

    [Serializable()]
    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [DebuggerStepThroughAttribute()]
    [DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute()]
    public class PreemptPriorityList
    {
        
        private SignalControlZone[] signalControlZoneField;
        
        [System.Xml.Serialization.XmlElementAttribute("SignalControlZone")]
        public SignalControlZone[] SignalControlZone
        {
            get
            {
                return this.signalControlZoneField;
            }
            set
            {
                this.signalControlZoneField = value;
            }
        }
    }

    [Serializable()]
    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [DebuggerStepThroughAttribute()]
    [DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute()]
    public class LaneList : Common.Collection.AbstractArrayBackedList<GenericLane>, ILaneList
    {
        
        private GenericLane[] genericLaneField;

        public const int MIN_SIZE = 1;
        public const int MAX_SIZE = 255;

        [XmlElement("GenericLane")]
        public GenericLane[] GenericLane
        {
            get
            {
                return this.genericLaneField;
            }
            set
            {
                this.genericLaneField = value;
            }
        }

        public override string ToString()
        {
            return GetType().Name;
        }

        #region AbstractArrayBackedList
        [XmlIgnore]
        public override GenericLane[] BackArray { get => GenericLane; set => GenericLane = value; }
        #endregion
    }

    [Serializable()]
    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [DebuggerStepThroughAttribute()]
    [DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute()]
    public class IntersectionGeometry : AbstractTopology
    {        
        private string nameField;
        
        private IntersectionReferenceID idField;
        
        private byte revisionField;
        
        private Position3D refPointField;

        private ushort laneWidthField;

        private bool laneWidthFieldSpecified;

        private SpeedLimitList speedLimitsField;

        private LaneList laneSetField;

        private PreemptPriorityList preemptPriorityDataField;

        private IntersectionGeometryRegional regionalField;

        private System.Xml.XmlElement anyField;

        [System.ComponentModel.DataAnnotations.MinLengthAttribute(1)]
        [System.ComponentModel.DataAnnotations.MaxLengthAttribute(63)]
        public string name
        {
            get
            {
                return this.nameField;
            }
            set
            {
                this.nameField = value;
            }
        }
        
        public IntersectionReferenceID id
        {
            get
            {
                return this.idField;
            }
            set
            {
                this.idField = value;
            }
        }
        
        [System.ComponentModel.DataAnnotations.RangeAttribute(typeof(byte), "0", "127")]
        public byte revision
        {
            get
            {
                return this.revisionField;
            }
            set
            {
                this.revisionField = value;
            }
        }

        public Position3D refPoint
        {
            get
            {
                return this.refPointField;
            }
            set
            {
                this.refPointField = value;
            }
        }
        
        [System.ComponentModel.DataAnnotations.RangeAttribute(typeof(ushort), "0", "32767")]
        public ushort laneWidth
        {
            get
            {
                return this.laneWidthField;
            }
            set
            {
                this.laneWidthField = value;
            }
        }
        
        [XmlIgnore()]
        public bool laneWidthSpecified
        {
            get
            {
                return this.laneWidthFieldSpecified;
            }
            set
            {
                this.laneWidthFieldSpecified = value;
            }
        }

        public SpeedLimitList speedLimits
        {
            get
            {
                return this.speedLimitsField;
            }
            set
            {
                this.speedLimitsField = value;
            }
        }

        public LaneList laneSet
        {
            get
            {
                return this.laneSetField;
            }
            set
            {
                this.laneSetField = value;
            }
        }

        public PreemptPriorityList preemptPriorityData
        {
            get
            {
                return this.preemptPriorityDataField;
            }
            set
            {
                this.preemptPriorityDataField = value;
            }
        }

        [Serialization.XerIgnore]
        public IntersectionGeometryRegional regional
        {
            get
            {
                return this.regionalField;
            }
            set
            {
                this.regionalField = value;
            }
        }
        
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

        public override string ToString()
        {
            return String.Format("{0} ({1}:{2})", GetType().Name, ReferenceId.Region, ReferenceId.Id);
        }

        #region AbstractTopology
        [XmlIgnore]
        public override string Name { get => name; set => name = value; }

        [XmlIgnore]
        public override IReferenceID ReferenceId {
            get => id;
            set {
                if (value == null) return;
                if (id == null) id = new IntersectionReferenceID();
                id.Region = value.Region;
                id.Id = value.Id;
            }
        }

        [XmlIgnore]
        public override byte Revision { get => revision; set => revision = value; }

        [XmlIgnore]
        public override Position3D RefPoint { get => refPoint; set => refPoint = value; }

        [XmlIgnore]
        public override ushort LaneWidth { get => laneWidth; set { laneWidth = value; laneWidthSpecified = true; } }

        [XmlIgnore]
        public override SpeedLimitList SpeedLimits { get => speedLimits; set => speedLimits = value; }

        [XmlIgnore]
        public override ILaneList LaneSet {
            get => laneSet;
            set
            {
                if(value is LaneList li)
                    laneSet = li;
                else
                    throw new InvalidTopologyException("Expecting LaneList type");
            }
        }

        [Serialization.XerIgnore]
        public override ApproachList ApproachSet {
            get;
            set;
        }

        [XmlIgnore]
        public bool regionalSpecified { get{ return regional != null; } }

        [XmlIgnore]
        public override string CountryCode
        {
            get
            {
                var retVal = string.Empty;
                var numOfStrings = regional.countryCode.Length / 5;
                for (var i = 0; i < numOfStrings; i++)
                {
                    var bitStr = regional.countryCode.Substring(5 * i, 5);
                    if (Common.ITA2.ITA2Helper.BitStringToCharDictionary.TryGetValue(bitStr, out char c))
                    {
                        retVal += c.ToString();
                    }
                }
                return retVal;
            }
            set
            {
                var retVal = string.Empty; // 5 bit encoding = 32 possible chars
                if (value == null)
                {
                    regional.countryCode = string.Empty;
                }
                else
                {
                    value = value.ToUpper();
                    for (var i = 0; i < value.Length; i++)
                    {
                        if (Common.ITA2.ITA2Helper.CharToBitStringDictionary.TryGetValue(value[i], out string bitStr))
                        {
                            retVal += bitStr;
                        }
                    }
                    regional.countryCode = retVal;
                }
            }
        }
        #endregion
    }

    [Serializable()]
    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [DebuggerStepThroughAttribute()]
    [DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute()]
    public class IntersectionGeometryList
    {
        
        private IntersectionGeometry[] intersectionGeometryField;
        
        [System.Xml.Serialization.XmlElementAttribute("IntersectionGeometry")]
        public IntersectionGeometry[] IntersectionGeometry
        {
            get
            {
                return this.intersectionGeometryField;
            }
            set
            {
                this.intersectionGeometryField = value;
            }
        }
    }
}

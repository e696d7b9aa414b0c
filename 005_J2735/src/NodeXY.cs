namespace J2735
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.Serialization;
    using System.Xml;
    using Common;
    using Exceptions;
    using System.Windows;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute()]
    public class NodeXY : ICompoundTopoObject, ICloneable
    {

        private NodeOffsetPointXY deltaField;

        private NodeAttributeSetXY attributesField;

        private XmlElement anyField;

        public const double MAX_COORDINATE_OFFSET_TO_MERGE_NODES = 1;

        private Point coordinates;


        public NodeOffsetPointXY delta
        {
            get
            {
                return this.deltaField;
            }
            set
            {
                this.deltaField = value;
            }
        }

        public NodeAttributeSetXY attributes
        {
            get
            {
                return this.attributesField;
            }
            set
            {
                this.attributesField = value;
            }
        }

        [System.Xml.Serialization.XmlAnyElementAttribute()]
        public XmlElement Any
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


        // Internal use only, not part of schema 
        [XmlIgnore]
        public ITopologyObject Parent { get; set; }

        public void AddChild(ITopologyObject childObject, int index)
        {
            childObject.Parent = this;

            if (childObject is NodeAttributeXY)
            {
                NodeAttributeXY attributeXY = childObject as NodeAttributeXY;

                if (attributes.localNode.Contains(attributeXY)) return;

                attributeXY.Parent = this;

                attributes.localNode.Insert(attributeXY, index);

                Logger.GetLog().Debug($"New node attribute XY is added ({attributeXY})");
            }
            else
            {
                throw new InvalidChildObjectException($"Invalid child object {childObject}");
            }
        }

        public void AddChildToSpeedLimitList(ITopologyObject childObject, int index)
        {
            if (childObject is RegulatorySpeedLimit)
            {
                RegulatorySpeedLimit speedLimit = childObject as RegulatorySpeedLimit;
                if (attributes.data != null && attributes.data.speedLimits != null &&
                    (attributes.data.speedLimits.RegulatorySpeedLimit == null ||
                     !attributes.data.speedLimits.Contains(speedLimit)))
                {
                    speedLimit.Parent = this;
                    if (attributes.data.speedLimits.RegulatorySpeedLimit == null)
                    {
                        attributes.data.speedLimits.RegulatorySpeedLimit = new RegulatorySpeedLimit[] { };
                    }
                    else if (index > attributes.data.speedLimits.RegulatorySpeedLimit.Count())
                    {
                        throw new InvalidChildObjectException(
                            $"Invalid index of child object {childObject}");
                    }
                    attributes.data.speedLimits.Insert(speedLimit, index);

                    Logger.GetLog().Debug($"New segment speedlimit XY is added to speedlimit list ({speedLimit})");
                }
            }
            else
            {
                throw new InvalidChildObjectException($"Invalid child object {childObject}");
            }
        }

        public void AddChildToEnabledAttributeList(ITopologyObject childObject, int index)
        {
            if (childObject is SegmentAttributeXY)
            {
                SegmentAttributeXY attributeXY = childObject as SegmentAttributeXY;

                if (attributes.enabled.Contains(attributeXY)) return;

                attributeXY.Parent = this;

                attributes.enabled.Insert(attributeXY, index);

                Logger.GetLog().Debug($"New segment attribute XY is added to enabled list ({attributeXY})");
            }
            else
            {
                throw new InvalidChildObjectException($"Invalid child object {childObject}");
            }
        }

        public void AddChildToDisabledAttributeList(ITopologyObject childObject, int index)
        {
            if (childObject is SegmentAttributeXY)
            {
                SegmentAttributeXY attributeXY = childObject as SegmentAttributeXY;

                if (attributes.disabled.Contains(attributeXY)) return;

                attributeXY.Parent = this;

                attributes.disabled.Insert(attributeXY, index);

                Logger.GetLog().Debug($"New segment attribute XY is added to disabled list ({attributeXY})");
            }
            else
            {
                throw new InvalidChildObjectException($"Invalid child object {childObject}");
            }
        }

        public void RemoveChild(ITopologyObject childObject)
        {
            Logger.GetLog().Debug($"Remove {childObject} from {this}");

            if (childObject is NodeAttributeXY)
            {
                NodeAttributeXY attributeXY = childObject as NodeAttributeXY;

                attributes.localNode.Remove(attributeXY);

                Logger.GetLog().Debug($"Node attribute XY ({attributeXY}) is removed");
            }
            else
            {
                throw new InvalidChildObjectException($"Unsupported child object {childObject}");
            }
        }

        public bool CanAddChild(ITopologyObject childObject, int index)
        {
            return childObject is NodeAttributeXY;
        }

        public int ChildIndex(ITopologyObject childObject)
        {
            return (childObject is NodeAttributeXY attributeXY && attributes?.localNode != null) ? attributes.localNode.Index(attributeXY) : -1;
        }


        public void RemoveChildFromSpeedLimitAttributeList(ITopologyObject childObject)
        {
            Logger.GetLog().Debug($"Remove {childObject} from {attributes.data.speedLimits.RegulatorySpeedLimit}");
            if (childObject is RegulatorySpeedLimit && attributes.data != null && attributes.data.speedLimits != null && attributes.data.speedLimits.RegulatorySpeedLimit.Any())
            {
                RegulatorySpeedLimit speedLimit = childObject as RegulatorySpeedLimit;
                attributes.data.speedLimits.Remove(speedLimit);

                Logger.GetLog().Debug($"Speedlimit attribute XY ({speedLimit}) is removed from Speedlimit list");
            }
            else
            {
                throw new InvalidChildObjectException($"Unsupported child object {childObject}");
            }
        }

        public void RemoveChildFromEnabledAttributeList(ITopologyObject childObject)
        {
            Logger.GetLog().Debug($"Remove {childObject} from {attributes.enabled}");

            if (childObject is SegmentAttributeXY)
            {
                SegmentAttributeXY attributeXY = childObject as SegmentAttributeXY;

                attributes.enabled.Remove(attributeXY);

                Logger.GetLog().Debug($"Segment attribute XY ({attributeXY}) is removed from enabled list");
            }
            else
            {
                throw new InvalidChildObjectException($"Unsupported child object {childObject}");
            }
        }

        public void RemoveChildFromDisabledAttributeList(ITopologyObject childObject)
        {
            Logger.GetLog().Debug($"Remove {childObject} from {attributes.disabled}");

            if (childObject is SegmentAttributeXY)
            {
                SegmentAttributeXY attributeXY = childObject as SegmentAttributeXY;

                attributes.disabled.Remove(attributeXY);

                Logger.GetLog().Debug($"Segment attribute XY ({attributeXY}) is removed from disabled list");
            }
            else
            {
                throw new InvalidChildObjectException($"Unsupported child object {childObject}");
            }
        }

        public void StripForExport()
        {
            delta.StripForExport();

            if (attributes != null)
            {
                attributes.StripForExport();
            }
        }

        public bool ShouldSerializeattributes()
        {
            return this.attributes != null && ((this.attributes.localNode != null || this.attributes.disabled != null || this.attributes.enabled != null || (this.attributes.data != null && (this.attributes.data.ShouldSerializeLaneDataAttribute() || this.attributes.data.ShouldSerializespeedLimits())) || this.attributes.dWidthSpecified || this.attributes.dElevationSpecified) || this.attributes.regional != null);
        }

        public object Clone()
        {
            return new NodeXY()
            {
                deltaField = this.deltaField.Clone() as NodeOffsetPointXY,
                attributesField = this.attributesField?.Clone() as NodeAttributeSetXY,
                Width = this.Width,
                Elevation = this.Elevation,
                Coordinates = new Point(this.Coordinates.X, this.Coordinates.Y)
            };
        }

        [Serialization.XerIgnore]
        public Point Coordinates
        {
            get
            {
                return this.coordinates;
            }
            set
            {
                coordinates = new Point(value.X, value.Y);
            }
        }

        [Serialization.XerIgnore]
        public double Width { get; set; }

        [Serialization.XerIgnore]
        public double Elevation { get; set; }

        [Serialization.XerIgnore]
        public int GroupID { get; set; }

        [XmlIgnore]
        public double DWidth
        {
            get
            {
                return (attributes == null) ? 0 : attributes.dWidth;
            }
            set
            {
                if (attributes == null) attributes = new NodeAttributeSetXY();
                attributes.dWidth = Convert.ToInt16(value);
                attributes.dWidthSpecified = (attributes.dWidth == 0) ? false : true;
            }
        }

        [XmlIgnore]
        public double DElevation
        {
            get
            {
                return (attributes == null) ? 0 : attributes.dElevation;
            }
            set
            {
                if (attributes == null) attributes = new NodeAttributeSetXY();
                attributes.dElevation = Convert.ToInt16(value);
                attributes.dElevationSpecified = (attributes.dElevation == 0) ? false : true;
            }

        }

        public bool CanMergeWithAnotherNode(NodeXY nodeXYToMerge)
        {
            var result = Math.Abs(Coordinates.X - nodeXYToMerge.Coordinates.X) <= MAX_COORDINATE_OFFSET_TO_MERGE_NODES
                         && Math.Abs(Coordinates.Y - nodeXYToMerge.Coordinates.Y) <= MAX_COORDINATE_OFFSET_TO_MERGE_NODES
                         && attributes?.localNode != null
                         && nodeXYToMerge.attributes?.localNode != null
                         && attributes.localNode.NodeAttributeXY.Any(attributeXY => attributeXY.ItemElementName == NodeAttributeXYName.mergePoint)
                         && nodeXYToMerge.attributes.localNode.NodeAttributeXY.Any(attributeXY => attributeXY.ItemElementName == NodeAttributeXYName.mergePoint);
            if (result)
            {
                return true;
            }
            return false;
        }
    }
}

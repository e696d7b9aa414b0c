using Common;
using J2735.Exceptions;
using J2735.Serialization;
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;
using System.Xml.Serialization;

namespace J2735
{
    /// <remarks/>
    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [DebuggerStepThroughAttribute()]
    [DesignerCategoryAttribute("code")]
    [XmlTypeAttribute()]
    public class GenericLane : ICompoundTopoObject, ICloneable
    {
        private byte laneIDField;

        private string nameField;

        private byte ingressApproachField;

        private byte egressApproachField;

        private LaneAttributes laneAttributesField;

        private string maneuversField;

        private NodeListXY nodeListField;

        private ConnectsToList connectsToField;

        private GenericLaneRegional regionalField;

        /// <remarks/>
        public byte laneID
        {
            get
            {
                return this.laneIDField;
            }
            set
            {
                this.laneIDField = value;
            }
        }

        /// <remarks/>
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

        /// <remarks/>
        [System.ComponentModel.DataAnnotations.RangeAttribute(typeof(byte), "0", "15")]
        public byte ingressApproach
        {
            get
            {
                return this.ingressApproachField;
            }
            set
            {
                this.ingressApproachField = value;
            }
        }

        /// <summary>
        /// Approach 0 means "unknown", so it is left out of the message.
        /// </summary>
        [XmlIgnore()]
        public bool ingressApproachSpecified
        {
            get => ingressApproach != 0;
            set { /* follows ingressApproach */ }
        }

        /// <remarks/>
        [System.ComponentModel.DataAnnotations.RangeAttribute(typeof(byte), "0", "15")]
        public byte egressApproach
        {
            get
            {
                return this.egressApproachField;
            }
            set
            {
                this.egressApproachField = value;
            }
        }

        /// <summary>
        /// Approach 0 means "unknown", so it is left out of the message.
        /// </summary>
        [XmlIgnore()]
        public bool egressApproachSpecified
        {
            get => egressApproach != 0;
            set { /* follows egressApproach */ }
        }

        /// <remarks/>
        public LaneAttributes laneAttributes
        {
            get
            {
                return this.laneAttributesField;
            }
            set
            {
                this.laneAttributesField = value;
            }
        }

        /// <summary>
        /// AllowedManeuvers bit string (12 bits).
        /// </summary>
        public string maneuvers
        {
            get
            {
                return this.maneuversField;
            }
            set
            {
                this.maneuversField = value;
            }
        }

        /// <remarks/>
        public NodeListXY nodeList
        {
            get
            {
                return this.nodeListField;
            }
            set
            {
                this.nodeListField = value;
            }
        }

        /// <remarks/>
        public ConnectsToList connectsTo
        {
            get
            {
                return this.connectsToField;
            }
            set
            {
                this.connectsToField = value;
            }
        }

        /// <remarks/>
        public GenericLaneRegional regional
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

        /// <summary>
        /// The message allows 1 to 16 connections; an empty list is left out.
        /// </summary>
        public bool ShouldSerializeconnectsTo()
        {
            return connectsTo?.Connection != null && connectsTo.Connection.Length > 0;
        }

        /// <summary>
        /// The message allows 1 to 4 regional entries; an empty list is left out.
        /// </summary>
        public bool ShouldSerializeregional()
        {
            return regional?.SEQUENCE != null && regional.SEQUENCE.Length > 0;
        }

        public override string ToString()
        {
            return string.Format("{0} (ID={1})", GetType().Name, laneID);
        }

        #region Convenience Properties
        [XmlIgnore]
        public byte IngressApproach { get => ingressApproach; set => ingressApproach = value; }

        [XmlIgnore]
        public byte EgressApproach { get => egressApproach; set => egressApproach = value; }

        /// <summary>
        /// Position of the lane's label in the editor (cm).
        /// </summary>
        [XerIgnore]
        public Point TextCoors { get; set; }

        /// <summary>
        /// Holds regional while an export runs without it.
        /// </summary>
        [XmlIgnore]
        [XerIgnore]
        public GenericLaneRegional holderRegional { get; set; }
        #endregion

        #region ITopologyObject
        [XmlIgnore]
        public ITopologyObject Parent { get; set; }

        /// <summary>
        /// Gives every node, the lane's own and those of the connection trajectories, its smallest
        /// offset form.
        /// </summary>
        public void StripForExport()
        {
            if (nodeList?.Item is NodeSetXY nodeSet && nodeSet.NodeXY != null)
            {
                foreach (var node in nodeSet.NodeXY)
                {
                    node.StripForExport();
                }
            }

            if (regional?.SEQUENCE != null)
            {
                foreach (var sequence in regional.SEQUENCE)
                {
                    var trajectory = sequence.regExtValue?.Item?.nodes?.NodeXY;
                    if (trajectory == null)
                        continue;
                    foreach (var node in trajectory)
                    {
                        node.StripForExport();
                    }
                }
            }
        }
        #endregion

        #region ICompoundTopoObject
        /// <summary>
        /// Adds a node to the lane's node set or a connection to connectsTo. A child that is
        /// already there is left alone (e.g. when redone); index -1 appends.
        /// </summary>
        public void AddChild(ITopologyObject childObject, int index = -1)
        {
            if (childObject is NodeXY node)
            {
                var nodeSet = nodeList.Item as NodeSetXY;
                if (nodeSet.Contains(node))
                    return;

                node.Parent = this;
                nodeSet.Insert(node, index);
                Logger.GetLog().Debug(string.Format("New node is added ({0})", node));
            }
            else if (childObject is Connection connection)
            {
                // A drawn trajectory is kept as this lane's regional entry, also when the connection
                // is already here (the editor adds loaded connections again after drawing one).
                var trajectory = connection.GenericLaneRegionalSEQUENCE;
                if (trajectory?.regExtValue?.Item?.nodes?.NodeXY?.Length > 0 && !regional.Contains(trajectory))
                    regional.Insert(trajectory, -1);
                if (connectsTo.Contains(connection))
                    return;

                connection.Parent = this;
                connectsTo.Insert(connection, index);
                Logger.GetLog().Debug(string.Format("New connection is added ({0})", connection));
            }
            else
            {
                throw new InvalidChildObjectException(string.Format("Invalid child object {0}", childObject));
            }
        }

        public bool CanAddChild(ITopologyObject childObject, int index)
        {
            return childObject is NodeXY || childObject is Connection;
        }

        public void RemoveChild(ITopologyObject childObject)
        {
            Logger.GetLog().Debug(string.Format("Remove {0} from {1}", childObject, this));
            if (childObject is NodeXY node)
            {
                (nodeList.Item as NodeSetXY).Remove(node);
            }
            else if (childObject is Connection connection)
            {
                connectsTo.Remove(connection);
                regional.Remove(connection.GenericLaneRegionalSEQUENCE);
            }
            else
            {
                throw new InvalidChildObjectException(string.Format("Unsupported child object {0}", childObject));
            }
        }

        public int ChildIndex(ITopologyObject childObject)
        {
            if (childObject is NodeXY node && nodeList?.Item is NodeSetXY nodeSet)
                return nodeSet.Index(node);
            if (childObject is Connection connection && connectsTo != null)
                return connectsTo.Index(connection);
            return -1;
        }
        #endregion

        #region ICloneable
        /// <summary>
        /// Copies the lane with its attributes and nodes. Connections are not copied, since they
        /// start at this lane's nodes.
        /// </summary>
        public object Clone()
        {
            var clone = new GenericLane
            {
                laneIDField = laneIDField,
                nameField = nameField,
                ingressApproachField = ingressApproachField,
                egressApproachField = egressApproachField,
                laneAttributesField = laneAttributesField?.Clone() as LaneAttributes,
                maneuversField = maneuversField,
                nodeListField = new NodeListXY(),
                connectsToField = new ConnectsToList(),
                regionalField = new GenericLaneRegional(),
                TextCoors = TextCoors
            };
            var nodeSet = (nodeList?.Item as NodeSetXY)?.Clone() as NodeSetXY ?? new NodeSetXY();
            foreach (var node in nodeSet.NodeXY)
            {
                node.Parent = clone;
            }
            clone.nodeList.Item = nodeSet;
            return clone;
        }
        #endregion
    }
}

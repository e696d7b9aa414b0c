using APIMapControl;
using Common;
using Common.Collection;
using J2735.Exceptions;
using J2735.Serialization;
using J2735.Siemens;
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
    public class Connection : ICompoundTopoObject, ICloneable
    {
        /// <summary>
        /// Flag whether to revert signalgroup to CvTool's default
        /// </summary>
        [XmlIgnore]
        [XerIgnore]
        public bool toRevertSignalGroup = false;

        /// <summary>
        /// The connection's trajectory as its lane keeps it for files and export: the lane's
        /// regional ConnectionTrajectory-addGrpC entry, whose nodes are this connection's nodeList.
        /// </summary>
        [XerIgnore]
        public GenericLaneRegionalSEQUENCE GenericLaneRegionalSEQUENCE { get; set; }

        [XerIgnore]
        public Point ControlPoint { get; set; }

        [XerIgnore]
        public bool IsPartialIntersectionConnection { get; set; }

        public Connection()
        {
            this.nodeList = new NodeListXY();
            nodeList.Item = new NodeSetXY();
            // The trajectory entry shares the node set, so the nodes drawn are the ones saved and
            // exported (GenericLane.AddChild puts the entry into the lane's regional list).
            var trajectory = new ConnectionTrajectoryaddGrpC { nodes = (NodeSetXY)nodeList.Item };
            GenericLaneRegionalSEQUENCE = new GenericLaneRegionalSEQUENCE { regExtValue = new GenericLaneRegionalSEQUENCERegExtValue { Item = trajectory } };
        }

        public override string ToString()
        {
            return string.Format("{0} (ID={1}, des={2})", GetType().Name, ConnectionID, this.connectingLane?.lane);
        }

        /// <summary>
        /// Destination lane
        /// </summary>
        private GenericLane desLane;

        /// <summary>
        /// Destination lane ID
        /// </summary>
        [XmlIgnore]
        public GenericLane DesLane
        {
            get => desLane;
            set
            {
                desLane = value;
                if (desLane != null)
                {
                    if (this.connectingLane == null)
                        this.connectingLane = new ConnectingLane();
                    this.connectingLane.lane = desLane.laneID;
                }
            }
        }

        /// <summary>
        /// Connection ID
        /// </summary>
        [XmlIgnore]
        public byte ConnectionID { get => connectionID; set { connectionID = value; connectionIDSpecified = true; if (GenericLaneRegionalSEQUENCE?.regExtValue?.Item != null) GenericLaneRegionalSEQUENCE.regExtValue.Item.connectionID = value; } }

        /// <summary>
        /// Signal group of the connection
        /// </summary>
        [XmlIgnore]
        public byte SignalGroup { get => signalGroup; set { signalGroup = value; signalGroupSpecified = value != 0; } }

        /// <summary>
        /// User class of the connection
        /// </summary>
        [XmlIgnore]
        public byte UserClass { get => userClass; set { userClass = value; userClassSpecified = true; } }

        /// <summary>
        /// List of allowed movement
        /// </summary>
        [XerIgnore]
        public CloneableList<RestrictionUserType> Restrictions { get; set; }

        /// <summary>
        /// Node list of the connection
        /// </summary>
        [XmlIgnore]
        public NodeListXY nodeList { get; set; }

        private byte secondarySignalGroup;

        /// <summary>
        /// (Optional) Secondary signal group
        /// </summary>
        [XerIgnore]
        public byte SecondarySignalGroup
        {
            get => secondarySignalGroup;
            set
            {
                secondarySignalGroup = value;
                SecondarySignalGroupSpecified = value != 0;
            }
        }

        /// <summary>
        /// Whether to serialize SecondarySignalGroup or not
        /// </summary>
        [XmlIgnore]
        public bool SecondarySignalGroupSpecified { get; set; }

        /// <summary>
        /// Additional optional information for CVT tool (static regulation)
        /// </summary>
        [XerIgnore]
        public TrafficStreamStaticRegulations StaticRegulations { get; set; }

        /// <summary>
        /// Parent object
        /// </summary>
        [XmlIgnore]
        public ITopologyObject Parent { get; set; }

        /// <summary>
        /// Add a child object to a parent
        /// </summary>
        /// <param name="childObject">Object to be added</param>
        /// <param name="index">Index for insertion</param>
        public void AddChild(ITopologyObject childObject, int index = -1)
        {

            var userType = childObject as RestrictionUserType;
            if (userType != null)
            {
                if (Restrictions == null)
                    Restrictions = new CloneableList<RestrictionUserType>();
                if (Restrictions.Contains(userType))
                    return;

                userType.Parent = this;

                if (index >= 0)
                    Restrictions.Insert(index, userType);
                else
                    Restrictions.Add(userType);
            }
            else
            {
                var nodeXY = childObject as NodeXY;
                if (nodeXY != null)
                {
                    var nodeXYs = this.nodeList.Item as NodeSetXY;
                    if (nodeXYs.Contains(nodeXY))
                        return;

                    nodeXY.Parent = this;
                    nodeXYs.Insert(nodeXY, index);
                    Logger.GetLog().Debug(string.Format("New ConnectionTrajectory NodeXY is added ({0})", nodeXY));
                    return;
                }
                throw new InvalidChildObjectException(string.Format("Invalid child object {0}", childObject));
            }
            Logger.GetLog().Debug(string.Format("New child is added ({0})", userType));
        }

        /// <summary>
        /// Determines if the object is able to add child
        /// </summary>
        /// <param name="childObject">Object to be added</param>
        /// <param name="index">Index for insertion [Optional]</param>
        /// <returns>Object is able to add</returns>
        public bool CanAddChild(ITopologyObject childObject, int index)
        {
            if (childObject is RestrictionUserType || childObject is NodeXY)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Remove a child object of the parent
        /// </summary>
        /// <param name="childObject">Object to remove</param>
        public void RemoveChild(ITopologyObject childObject)
        {
            var userType = childObject as RestrictionUserType;
            if (userType != null)
            {
                Restrictions.Remove(userType);
            }
            else if (childObject is NodeXY nodeXY && this.nodeList?.Item is NodeSetXY nodeXYs)
            {
                nodeXYs.Remove(nodeXY);
            }
            else
            {
                throw new InvalidChildObjectException(string.Format("Invalid child object {0}", childObject));
            }
            Logger.GetLog().Debug(string.Format("Child is removed ({0})", userType));
        }

        /// <summary>
        /// Get index of a child object
        /// </summary>
        /// <param name="childObject">Child object whose index is to be obtained</param>
        /// <returns>Index of the child object</returns>
        public int ChildIndex(ITopologyObject childObject)
        {
            int childIndex = -1;

            var userType = childObject as RestrictionUserType;
            if (userType != null && Restrictions != null)
                childIndex = Restrictions.IndexOf(userType);

            var nodeXY = childObject as NodeXY;
            var nodeXYs = this.nodeList?.Item as NodeSetXY;
            if (nodeXY != null && nodeXYs != null)
                childIndex = nodeXYs.Index(nodeXY);

            if (childIndex < 0)
                throw new InvalidChildObjectException(string.Format("Child object {0} does not belong to this parent", childObject));

            return childIndex;
        }

        public void StripForExport()
        {
        }

        public object Clone()
        {
            Connection connection = new Connection
            {
                connectingLaneField = connectingLaneField?.Clone() as ConnectingLane,
                remoteIntersectionField = remoteIntersectionField?.Clone() as IntersectionReferenceID,
                signalGroupField = signalGroupField,
                signalGroupFieldSpecified = signalGroupFieldSpecified,
                userClassField = userClassField,
                userClassFieldSpecified = userClassFieldSpecified,
                ConnectionID = connectionIDField,
                connectionIDFieldSpecified = connectionIDFieldSpecified,
                Restrictions = Restrictions?.Clone() as CloneableList<RestrictionUserType>,
                SecondarySignalGroup = SecondarySignalGroup,
                SecondarySignalGroupSpecified = SecondarySignalGroupSpecified,
                StaticRegulations = StaticRegulations?.Clone() as TrafficStreamStaticRegulations
            };
            return connection;
        }

        private ConnectingLane connectingLaneField;

        private IntersectionReferenceID remoteIntersectionField;

        private byte signalGroupField;

        private bool signalGroupFieldSpecified;

        private byte userClassField;

        private bool userClassFieldSpecified;

        private byte connectionIDField;

        private bool connectionIDFieldSpecified;

        /// <remarks/>
        public ConnectingLane connectingLane
        {
            get
            {
                return this.connectingLaneField;
            }
            set
            {
                this.connectingLaneField = value;
            }
        }

        /// <remarks/>
        public IntersectionReferenceID remoteIntersection
        {
            get
            {
                return this.remoteIntersectionField;
            }
            set
            {
                this.remoteIntersectionField = value;
            }
        }

        /// <remarks/>
        public byte signalGroup
        {
            get
            {
                return this.signalGroupField;
            }
            set
            {
                this.signalGroupField = value;
            }
        }

        /// <remarks/>
        [XmlIgnore]
        public bool signalGroupSpecified
        {
            get
            {
                return this.signalGroupFieldSpecified;
            }
            set
            {
                this.signalGroupFieldSpecified = value;
            }
        }

        /// <remarks/>
        public byte userClass
        {
            get
            {
                return this.userClassField;
            }
            set
            {
                this.userClassField = value;
            }
        }

        /// <remarks/>
        [XmlIgnore]
        public bool userClassSpecified
        {
            get
            {
                return this.userClassFieldSpecified;
            }
            set
            {
                this.userClassFieldSpecified = value;
            }
        }

        /// <remarks/>
        public byte connectionID
        {
            get
            {
                return this.connectionIDField;
            }
            set
            {
                this.connectionIDField = value;
            }
        }

        /// <remarks/>
        [XmlIgnore]
        public bool connectionIDSpecified
        {
            get
            {
                return this.connectionIDFieldSpecified;
            }
            set
            {
                this.connectionIDFieldSpecified = value;
            }
        }
    }
}

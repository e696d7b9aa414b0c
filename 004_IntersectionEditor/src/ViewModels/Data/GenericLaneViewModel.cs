/*
 * Presents one lane of the J2735 map data to the editor and keeps the lane's data object and its
 * two child view model lists in step. Node and connection view models come in through AddChild. It
 * links nodes into a chain of previous and next neighbours, gives a new connection a default
 * trajectory, and then adds the same child to the lane's data object at the same index. Property
 * setters write straight into the lane and raise change notifications, and the bit-string
 * properties are edited through one shared dialog in EditChild. Any change to the node list
 * renumbers the nodes, and any change to either list marks the lane modified.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using Caliburn.Micro;
using Common;
using Common.Attributes;
using Common.Utilities;
using J2735;
using J2735.Exceptions;
using IntersectionEditor.EventMessages;
using IntersectionEditor.Exceptions;

namespace IntersectionEditor.ViewModels.Data
{
    public class GenericLaneViewModel : AbstractTopoObjectViewModel, IEditComplexChild, ICloneable
    {
        /// <summary>
        /// Handed on to every node and connection child when set through EventAggregator. It is
        /// null until assigned, so children added during construction start with a null aggregator.
        /// </summary>
        protected IEventAggregator eventAggregator;

        private readonly GenericLane lane;

        /// <summary>
        /// Holds one attribute bit string per lane type. Switching LaneType away and back restores
        /// the bits last used for each type within this view model.
        /// </summary>
        private System.Collections.Generic.Dictionary<ItemChoiceType, string> LaneTypeAttributesDict;

        /// <summary>
        /// A single dialog view model, set up again for each edit in EditChild.
        /// </summary>
        private readonly EditBitStringViewModel editBitStringVM;

        /// <summary>
        /// Maps a lane type to the bit enum type that EditChild passes to the dialog for attribute
        /// bits. Only the eight types added in InitLaneTypeDict have an entry.
        /// </summary>
        private Dictionary<ItemChoiceType, Type> laneTypeDict;

        [Browsable(false)]
        public override IEventAggregator EventAggregator
        {
            get => eventAggregator;

            set
            {
                // The aggregator is stored first and then pushed down, so children created before
                // it was known start publishing through it.
                eventAggregator = value;
                foreach (NodeXYViewModel nodeVM in NodeVMs)
                    nodeVM.EventAggregator = eventAggregator;
                foreach (ConnectionViewModel conVM in ConnectionVMs)
                    conVM.EventAggregator = eventAggregator;
            }
        }

        /// <summary>
        /// This is the wrapped GenericLane itself, and the setters below change it in place.
        /// </summary>
        public override object DataModel => lane;

        [Browsable(false)]
        public override string DisplayText
        {
            get
            {
                // Example: a vehicle lane with ID 3 and name North shows the Lane resource text
                // followed by "3 - North (vehicle)". An empty or null name drops the " - name"
                // part.
                string laneType = lane.laneAttributes.laneType.ItemElementName.ToString();
                if (lane?.name?.Length > 0)
                    return String.Format("{0} {1} - {2} ({3})", Common.Properties.Resources.Lane, lane.laneID, lane.name, laneType);
                else
                    return String.Format("{0} {1} ({2})", Common.Properties.Resources.Lane, lane.laneID, laneType);
            }
        }

        /// <summary>
        /// An index of -1 appends; any other index inserts at that position in both the view list
        /// and the lane data.
        /// </summary>
        public override void AddChild(ITopologyObjectViewModel childVM, int index = -1)
        {
            // Parent and aggregator are set before the duplicate check, so they are assigned even
            // for a child that is then ignored.
            childVM.EventAggregator = EventAggregator;
            childVM.Parent = this;
            if (childVM is NodeXYViewModel nodeVM)
            {
                // A node already in the list is logged and ignored before the lane's data object
                // is touched.
                if (NodeVMs.Contains(nodeVM))
                {
                    Logger.GetLog().Debug(String.Format("{0} has already contained {1}", this, nodeVM));
                    return;
                }
                else
                {
                    if (index < 0)
                    {
                        // When appending, the current last node, if any, becomes the new node's
                        // predecessor, and the new node has no successor.
                        NodeXYViewModel prevNodeXYViewModel = null;
                        if (NodeVMs.Count > 0)
                          {
                            prevNodeXYViewModel = NodeVMs[NodeVMs.Count - 1];
                        }
                        if (prevNodeXYViewModel != null)
                        {
                            prevNodeXYViewModel.NextNodeXYViewModel = nodeVM;
                        }

                        nodeVM.PrevNodeXYViewModel = prevNodeXYViewModel;
                        nodeVM.NextNodeXYViewModel = null;
                        NodeVMs.Add(nodeVM);
                    }
                    else
                    {
                        // The neighbours are taken at index-1 and index. At index 0 the first
                        // lookup is out of range, and at index equal to Count the second is, so
                        // the catch blocks turn those ends into null neighbours.
                        NodeXYViewModel prevNodeXYViewModel;
                        NodeXYViewModel nextNodeXYViewModel;
                        try
                        {
                            prevNodeXYViewModel = NodeVMs[index - 1];
                        }
                        catch
                        {
                            prevNodeXYViewModel = null;
                        }
                        try
                        {
                            nextNodeXYViewModel = NodeVMs[index];
                        }
                        catch
                        {
                            nextNodeXYViewModel = null;
                        }

                        // The new node is spliced between its neighbours so both of their links
                        // point to it before it enters the list.
                        if (prevNodeXYViewModel != null)
                        {
                            prevNodeXYViewModel.NextNodeXYViewModel = nodeVM;
                        }
                        nodeVM.PrevNodeXYViewModel = prevNodeXYViewModel;
                        if (nextNodeXYViewModel != null)
                        {
                            nextNodeXYViewModel.PrevNodeXYViewModel = nodeVM;
                        }

                        nodeVM.NextNodeXYViewModel = nextNodeXYViewModel;
                        NodeVMs.Insert(index, nodeVM);
                    }
                }
            }
            else if (childVM is ConnectionViewModel conVM)
            {
                if (ConnectionVMs.Contains(conVM))
                {
                    Logger.GetLog().Debug(String.Format("{0} has already contained {1}", this, conVM));
                    return;
                }
                else
                {
                    // A connection with no trajectory nodes gets a default one: a begin node,
                    // eight nodes all at the midpoint, and a terminal node, which makes ten nodes
                    // in all. This needs both lanes to have at least one node. A remote connection
                    // has no destination lane here and gets no trajectory.
                    NodeXY[] originNodeXY = (lane.nodeList.Item as NodeSetXY).NodeXY;
                    Connection connection = conVM.DataModel as Connection;
                    NodeXY[] desNodeXY = (connection.DesLane?.nodeList.Item as NodeSetXY)?.NodeXY;
                    if (desNodeXY != null && !(connection.nodeList.Item as NodeSetXY).NodeXY.Any())
                    {
                        // An ordinary connection joins the first node of each lane, while a
                        // partial intersection connection uses the last node of each lane instead.
                        if (!conVM.IsPartialIntersectionConnection)
                        {
                            Point start = originNodeXY[0].Coordinates;
                            Point end = desNodeXY[0].Coordinates;

                            var begin = J2735Factory.CreateNodeXY(start.X, start.Y, originNodeXY[0].Width);
                            var terminal = J2735Factory.CreateNodeXY(end.X, end.Y, desNodeXY[0].Width);

                            var beginNodeVM = TopologyObjectViewModelFactory.CreateNodeXYViewModel(begin);
                            var terminalNodeVM = TopologyObjectViewModelFactory.CreateNodeXYViewModel(terminal);

                            // The first node of this lane and of the destination lane each keep a
                            // reference to their end of the trajectory.
                            NodeVMs[0].ConnectionTrajectoryNodeXYViewModel = beginNodeVM;
                            if (conVM.DesLaneVM != null)
                                conVM.DesLaneVM.NodeVMs[0].ConnectionTrajectoryNodeXYViewModel = terminalNodeVM;

                            conVM.AddChild(beginNodeVM, -1);
                            for (int i = 1; i < 9; ++i)
                            {
                                // Example: start (0, 0) and end (10, 4) give eight middle nodes,
                                // all at (5, 2), each with the width of the origin lane's first
                                // node.
                                Point point = new Point((start.X + end.X) / 2, (start.Y + end.Y) / 2);
                                var node = J2735Factory.CreateNodeXY(point.X, point.Y, originNodeXY[0].Width);
                                var middleNodeVM = TopologyObjectViewModelFactory.CreateNodeXYViewModel(node);
                                conVM.AddChild(middleNodeVM, -1);
                            }
                            conVM.AddChild(terminalNodeVM, -1);
                        }
                        else
                        {
                            // This follows the same construction as above, anchored on the last
                            // node of each lane and using the last origin node's width.
                            Point start = originNodeXY.Last().Coordinates;
                            Point end = desNodeXY.Last().Coordinates;

                            var begin = J2735Factory.CreateNodeXY(start.X, start.Y, originNodeXY.Last().Width);
                            var terminal = J2735Factory.CreateNodeXY(end.X, end.Y, desNodeXY.Last().Width);

                            var beginNodeVM = TopologyObjectViewModelFactory.CreateNodeXYViewModel(begin);
                            var terminalNodeVM = TopologyObjectViewModelFactory.CreateNodeXYViewModel(terminal);

                            NodeVMs.Last().ConnectionTrajectoryNodeXYViewModel = beginNodeVM;
                            if (conVM.DesLaneVM != null)
                                conVM.DesLaneVM.NodeVMs.Last().ConnectionTrajectoryNodeXYViewModel = terminalNodeVM;

                            conVM.AddChild(beginNodeVM, -1);
                            for (int i = 1; i < 9; ++i)
                            {
                                Point point = new Point((start.X + end.X) / 2, (start.Y + end.Y) / 2);
                                var node = J2735Factory.CreateNodeXY(point.X, point.Y, originNodeXY.Last().Width);
                                var middleNodeVM = TopologyObjectViewModelFactory.CreateNodeXYViewModel(node);
                                conVM.AddChild(middleNodeVM, -1);
                            }
                            conVM.AddChild(terminalNodeVM, -1);
                        }
                    }

                    // Connections have no neighbour links; they are only appended or inserted.
                    if (index < 0)
                        ConnectionVMs.Add(conVM);
                    else
                        ConnectionVMs.Insert(index, conVM);
                }
            }
            else
                throw new InvalidViewModelException(String.Format("Invalid child view model {0}", childVM));
            // The data object is updated only after the view list, at the same index, so data
            // order matches view order.
            lane.AddChild(childVM.DataModel as ITopologyObject, index);
            if (childVM is ConnectionViewModel)
            {
                // Only connections are announced, as the selected object. The null-conditional
                // call skips publishing while no aggregator is set, as during construction.
                EventAggregator?.PublishOnUIThread(new TopoObjectSelectedEventMessage(childVM));
            }
        }

        /// <summary>
        /// Every child type and index is accepted here; AddChild itself throws for anything other
        /// than nodes and connections.
        /// </summary>
        public override bool CanAddChild(Type childType, int index)
        {
            return true;
        }

        public override void RemoveChild(ITopologyObjectViewModel childVM)
        {
            // The data object is updated first; then the child is detached and, for a node,
            // unlinked.
            lane.RemoveChild(childVM.DataModel as ITopologyObject);
            childVM.Parent = null;
            childVM.EventAggregator = null;
            if (childVM is NodeXYViewModel nodeVM)
            {
                // The neighbours at index-1 and index+1 are found as in AddChild, with
                // out-of-range ends caught as null. They are then joined to each other so the
                // chain skips the removed node.
                int index = NodeVMs.IndexOf(nodeVM);
                NodeXYViewModel prevNodeXYViewModel;
                NodeXYViewModel nextNodeXYViewModel;
                try
                {
                    prevNodeXYViewModel = NodeVMs[index - 1];
                }
                catch
                {
                    prevNodeXYViewModel = null;
                }
                try
                {
                    nextNodeXYViewModel = NodeVMs[index + 1];
                }
                catch
                {
                    nextNodeXYViewModel = null;
                }

                if (prevNodeXYViewModel != null)
                {
                    prevNodeXYViewModel.NextNodeXYViewModel = nextNodeXYViewModel;
                }
                if (nextNodeXYViewModel != null)
                {
                    nextNodeXYViewModel.PrevNodeXYViewModel = prevNodeXYViewModel;
                }
                // The removed node's own links are cleared so it keeps no references into this
                // lane.
                nodeVM.NextNodeXYViewModel = null;
                nodeVM.PrevNodeXYViewModel = null;
                NodeVMs.Remove(nodeVM);
            }
            else if (childVM is ConnectionViewModel conVM)
                ConnectionVMs.Remove(conVM);
            else
                throw new InvalidViewModelException(String.Format("Invalid child view model {0}", childVM));
        }

        /// <summary>
        /// The position comes from the lane's data object, which AddChild and RemoveChild keep in
        /// the same order as the view lists.
        /// </summary>
        public override int ChildIndex(ITopologyObjectViewModel childVM)
        {
            return lane.ChildIndex(childVM.DataModel as ITopologyObject);
        }

        public override string Tooltip
        {
            get
            {
                // The direction text follows the two path flags: ingress only, egress only, both,
                // or neither.
                string dir = Common.Properties.Resources.Unknown;
                if (IngressPath && !EgressPath)
                {
                    dir = Common.Properties.Resources.Ingress;
                }
                else if (!IngressPath && EgressPath)
                {
                    dir = Common.Properties.Resources.Egress;
                }
                else if (IngressPath && EgressPath)
                {
                    dir = Common.Properties.Resources.Both;
                }
                else if (!IngressPath && !EgressPath)
                {
                    dir = Common.Properties.Resources.none;
                }

                var toolTip =
                Common.Properties.Resources.Name + ": " + Name + "\n" +
                $"{Common.Properties.Resources.ID}: {LaneID}\n" +
                Common.Properties.Resources.Direction + ": " + dir + "\n" +
                $"{Common.Properties.Resources.IngressApproach}: {IngressApproach}\n" +
                $"{Common.Properties.Resources.EgressApproach}: {EgressApproach}\n" +
                Common.Properties.Resources.LaneType + ": " + LaneType.ToString();
                return toolTip;
            }
        }

        public object Clone()
        {
            // The new view model wraps the cloned lane and builds its own child view models from
            // it. This constructor sets no event aggregator on it.
            GenericLane clonedLane = lane.Clone() as GenericLane;
            return new GenericLaneViewModel(clonedLane);
        }

        [LocalizedDisplayName("LaneID")]
        public byte LaneID
        {
            get => lane.laneID;
            set
            {
                lane.laneID = value;
                NotifyOfPropertyChange(nameof(LaneID));
                // DisplayText shows the ID and the name, so it is notified again whenever either
                // one changes.
                NotifyOfPropertyChange(PropertyUtility.GetPropertyName(() => DisplayText));
            }
        }

        [LocalizedDisplayName("Name")]
        public string Name
        {
            get => lane.name;
            set
            {
                lane.name = value;
                NotifyOfPropertyChange(nameof(Name));
                NotifyOfPropertyChange(PropertyUtility.GetPropertyName(() => DisplayText));
            }
        }

        [LocalizedDisplayName("IngressApproach")]
        public byte IngressApproach
        {
            get => lane.IngressApproach;
            set
            {
                lane.IngressApproach = value;
                NotifyOfPropertyChange(nameof(IngressApproach));
            }
        }

        [LocalizedDisplayName("EgressApproach")]
        public byte EgressApproach
        {
            get => lane.EgressApproach;
            set
            {
                lane.EgressApproach = value;
                NotifyOfPropertyChange(nameof(EgressApproach));
            }
        }

        /// <summary>
        /// An approach number is read-only in the editor unless its matching path flag is set. The
        /// IngressPath and EgressPath setters re-notify these flags.
        /// </summary>
        [Browsable(false)]
        public bool IsReadOnlyIngressApproach => !IngressPath;

        [Browsable(false)]
        public bool IsReadOnlyEgressApproach => !EgressPath;

        [LocalizedDisplayName("IngressPath")]
        public bool IngressPath
        {
            get => lane.laneAttributes.IngressPath;
            set
            {
                lane.laneAttributes.IngressPath = value;
                NotifyOfPropertyChange(nameof(IngressPath));
                NotifyOfPropertyChange(PropertyUtility.GetPropertyName(() => IsReadOnlyIngressApproach));
            }
        }

        [LocalizedDisplayName("EgressPath")]
        public bool EgressPath
        {
            get => lane.laneAttributes.EgressPath;
            set
            {
                lane.laneAttributes.EgressPath = value;
                NotifyOfPropertyChange(nameof(EgressPath));
                NotifyOfPropertyChange(PropertyUtility.GetPropertyName(() => IsReadOnlyEgressApproach));
            }
        }

        /// <summary>
        /// Sidewalk and crosswalk lanes count as pedestrian traffic.
        /// </summary>
        [Browsable(false)]
        public bool IsPedestrianTraffic => LaneType == ItemChoiceType.sidewalk || LaneType == ItemChoiceType.crosswalk;

        [Browsable(false)]
        public string SharedWith
        {
            get => lane.laneAttributes.sharedWith;
            private set
            {
                lane.laneAttributes.sharedWith = value;
                NotifyOfPropertyChange(nameof(SharedWith));
            }
        }

        [LocalizedDisplayName("LaneType")]
        public ItemChoiceType LaneType
        {
            get => lane.laneAttributes.laneType.ItemElementName;
            set
            {
                lane.laneAttributes.laneType.ItemElementName = value;
                NotifyOfPropertyChange(nameof(LaneType));
                NotifyOfPropertyChange(PropertyUtility.GetPropertyName(() => DisplayText));
                // The setter swaps in the bit string kept for the new type. Switching to vehicle
                // gives its eight-character string, and switching back restores the previous
                // type's bits.
                LaneAttribute = LaneTypeAttributesDict[value];
            }
        }

        [LocalizedDisplayName("LaneLength_m")]
        public double LaneLengthInMetre
        {
            get
            {
                // Sums the length of each node's X/Y offset vector from the second node onward;
                // the first node's offset is left out. Example: offsets (3, 4) and (6, 8) on nodes
                // 1 and 2 give 5 + 10 = 15.
                if (NodeVMs.Count < 2)
                    return 0;
                double nodeConnectionLengthInMetre = 0;
                nodeConnectionLengthInMetre = Math.Sqrt(NodeVMs[1].XOffset * NodeVMs[1].XOffset + NodeVMs[1].YOffset * NodeVMs[1].YOffset);
                for (int i = 2; i < NodeVMs.Count; i++)
                {
                    nodeConnectionLengthInMetre += Math.Sqrt(NodeVMs[i].XOffset * NodeVMs[i].XOffset + NodeVMs[i].YOffset * NodeVMs[i].YOffset);
                }
                // Multiplying by 100 and casting to Int32 truncates to two decimals: 12.3456
                // becomes 1234 and then 12.34.
                nodeConnectionLengthInMetre = (Int32)(nodeConnectionLengthInMetre * 100);
                return nodeConnectionLengthInMetre / 100;
            }
        }

        [Browsable(false)]
        public string LaneAttribute
        {
            get => lane.laneAttributes.laneType.Item as string;
            set
            {
                lane.laneAttributes.laneType.Item = value;
                NotifyOfPropertyChange(nameof(LaneAttribute));
            }
        }

        [Browsable(false)]
        public string Maneuvers
        {
            get => lane.maneuvers;
            private set
            {
                lane.maneuvers = value;
                NotifyOfPropertyChange(nameof(Maneuvers));
            }
        }

        [Browsable(false)]
        public double TextCoorsX
        {
            // TextCoors is stored at 100 times the shown value, so a stored X of 250 reads as 2.5.
            // Each setter replaces the whole Point and keeps the other coordinate.
            get => lane.TextCoors.X / 100d;
            set
            {
                lane.TextCoors = new Point(value * 100d, lane.TextCoors.Y);
            }
        }

        [Browsable(false)]
        public double TextCoorsY
        {
            get => lane.TextCoors.Y / 100d;
            set
            {
                lane.TextCoors = new Point(lane.TextCoors.X, value * 100d);
            }
        }

        /// <summary>
        /// The list is kept in lane order, and NodeVMs_CollectionChanged keeps each node's
        /// NodeIndex equal to its position.
        /// </summary>
        [Browsable(false)]
        public BindableCollection<NodeXYViewModel> NodeVMs { get; private set; }

        [Browsable(false)]
        public BindableCollection<ConnectionViewModel> ConnectionVMs { get; private set; }

        /// <summary>
        /// EditChild uses this and the next two collections only by reference, to decide which bit
        /// string to edit.
        /// </summary>
        [LocalizedDisplayName("SharedWith")]
        public BindableCollection<BitStringViewModel> SharedWithVMs { get; private set; }

        [LocalizedDisplayName("Attributes")]
        public BindableCollection<BitStringViewModel> LaneAttributeVMs { get; private set; }

        [LocalizedDisplayName("Maneuvers")]
        public BindableCollection<BitStringViewModel> ManeuverVMs { get; private set; }

        public GenericLaneViewModel(GenericLane lane)
        {
            this.lane = lane;
            // Nodes are built before connections because the default trajectory code in AddChild
            // reads this lane's first or last node view model.
            InitializeNodeVMs();
            InitializeConnectionVMs();

            // A missing or empty SharedWith gets a ten-character string of zeros.
            if (SharedWith == null || SharedWith.Equals(""))
            {
                SharedWith = "0000000000";
            }

            SharedWithVMs = new BindableCollection<BitStringViewModel>();
            LaneAttributeVMs = new BindableCollection<BitStringViewModel>();
            ManeuverVMs = new BindableCollection<BitStringViewModel>();
            // The attribute dictionary also fills in a default LaneAttribute, which needs LaneType
            // to be readable from the lane.
            InitLaneTypeDict();

            InitLaneAttributeDict();

            editBitStringVM = new EditBitStringViewModel();

            // The handler is attached last, so the default writes made above raise their
            // notifications before it is listening.
            PropertyChanged += MarkModifiedOnPropertyChanged;
        }

        private void InitLaneTypeDict()
        {
            laneTypeDict = new Dictionary<ItemChoiceType, Type>();
            laneTypeDict.Add(ItemChoiceType.vehicle, typeof(LaneAttributesVehicleBit));
            laneTypeDict.Add(ItemChoiceType.crosswalk, typeof(LaneAttributesCrosswalkBit));
            laneTypeDict.Add(ItemChoiceType.bikeLane, typeof(LaneAttributesBikeBit));
            laneTypeDict.Add(ItemChoiceType.sidewalk, typeof(LaneAttributesSidewalkBit));
            laneTypeDict.Add(ItemChoiceType.median, typeof(LaneAttributesBarrierBit));
            laneTypeDict.Add(ItemChoiceType.striping, typeof(LaneAttributesStripingBit));
            laneTypeDict.Add(ItemChoiceType.trackedVehicle, typeof(LaneAttributesTrackedVehicleBit));
            laneTypeDict.Add(ItemChoiceType.parking, typeof(LaneAttributesParkingBit));
        }

        private void InitLaneAttributeDict()
        {
            LaneTypeAttributesDict = new Dictionary<ItemChoiceType, string>();
            // Every lane type gets a default entry: eight zeros for vehicle and sixteen for each
            // other type.
            foreach (ItemChoiceType type in Enum.GetValues(typeof(ItemChoiceType)))
            {
                if (type == ItemChoiceType.vehicle)
                {
                    LaneTypeAttributesDict.Add(type, "00000000");
                }
                else
                {
                    LaneTypeAttributesDict.Add(type, "0000000000000000");
                }
            }

            // A lane with no attribute string takes its type's default. Otherwise the existing
            // string replaces the default for its current type, so switching type and back
            // restores it.
            if (LaneAttribute == null || LaneAttribute.Equals(""))
            {
                LaneAttribute = LaneTypeAttributesDict[LaneType];
            }
            else
            {
                LaneTypeAttributesDict[LaneType] = LaneAttribute;
            }
        }

        public override void ClearModified()
        {
            base.ClearModified();
            // Clearing cascades to every node and connection.
            foreach (NodeXYViewModel nodeVM in NodeVMs)
                nodeVM.ClearModified();
            foreach (ConnectionViewModel conVM in ConnectionVMs)
                conVM.ClearModified();
        }

        #region handle collection changes

        /// <summary>
        /// Initialize and populate the NodeVMs from the corresponding data structure
        /// </summary>
        private void InitializeNodeVMs()
        {
            NodeVMs = new BindableCollection<NodeXYViewModel>();
            NodeVMs.CollectionChanged += NodeVMs_CollectionChanged;
            if (lane.nodeList != null)
            {
                if (lane.nodeList.Item is NodeSetXY)
                {
                    NodeXY[] NodeXYs = (lane.nodeList.Item as NodeSetXY).NodeXY;
                    if (NodeXYs != null && NodeXYs.Length > 0)
                    {
                        // Each node is appended through AddChild with index -1, so the previous
                        // and next chain is built in stored order.
                        foreach (var node in NodeXYs)
                        {
                            AddChild(TopologyObjectViewModelFactory.CreateNodeXYViewModel(node), -1);
                        }
                    }
                }
                else if (lane.nodeList.Item is ComputedLane)
                {
                    throw new NotImplementedException();
                }
                else
                    throw new InvalidTopologyException("Invalid type of GenericLane.nodeList.Item");
            }
        }

        /// <summary>
        /// Initialize and populate the ConnectionVMs from the corresponding data structure
        /// </summary>
        private void InitializeConnectionVMs()
        {
            ConnectionVMs = new BindableCollection<ConnectionViewModel>();
            ConnectionVMs.CollectionChanged += ConnectionVMs_CollectionChanged;
            if (lane.connectsTo != null)
            {
                if (lane.connectsTo.Connection != null && lane.connectsTo.Connection.Length > 0)
                {
                    for (int i = 0; i < lane.connectsTo.Connection.Length; i++)
                    {
                        // Each stored connection goes through AddChild, so one without trajectory
                        // nodes whose destination lane has nodes gets the default trajectory when
                        // the view model is built.
                        AddChild(TopologyObjectViewModelFactory.CreateConnectionViewModel(lane.connectsTo.Connection.ElementAt(i)), -1);
                    }
                }
            }
        }

        private void NodeVMs_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Renumbers every node after any add, insert or remove. Inserting at index 1 into [A,
            // B] gives A=0, the new node 1 and B=2.
            for (int i = 0; i < NodeVMs.Count; ++i)
            {
                if (NodeVMs[i] != null)
                    NodeVMs[i].NodeIndex = i;
            }
            MarkModified();
        }

        private void ConnectionVMs_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            MarkModified();
        }
        #endregion

        #region edit complex data
        /// <summary>
        /// Handles editing complex type(e.g. bit strings) and shows the edit
        /// interface to a user.
        /// </summary>
        /// <param name="windowManager"></param>
        /// <param name="editingChild">The bit string collection to edit.</param>
        public void EditChild(IWindowManager windowManager, object editingChild)
        {
            // The child is matched by reference, so the caller must pass one of this view model's
            // own collections.
            if (editingChild == SharedWithVMs)
            {
                string displayName = Common.Properties.Resources.SharedWith;

                // The dialog is set up with the bit enum type, the current string and a title,
                // then shown modally.
                editBitStringVM.Setup(typeof(SharedWithBit), SharedWith, displayName);

                windowManager.ShowDialog(editBitStringVM);
                // user has edit string and constraint the bitstring
                if (!SharedWith.Equals(editBitStringVM.BitString) && editBitStringVM.State == DialogState.OK)
                {
                    // SharedWith changes only when the dialog ended OK with a different string;
                    // otherwise nothing is written and no notification fires.
                    SharedWith = editBitStringVM.BitString;
                }
            }
            else if (editingChild == LaneAttributeVMs)
            {
                string displayName = Common.Properties.Resources.Attributes;

                // Bit labels come from laneTypeDict for the current lane type.
                editBitStringVM.Setup(laneTypeDict[LaneType], LaneAttribute, displayName);

                windowManager.ShowDialog(editBitStringVM);
                // user has edit string and constraint the bitstring
                if (!LaneAttribute.Equals(editBitStringVM.BitString) && editBitStringVM.State == DialogState.OK)
                {
                    LaneAttribute = editBitStringVM.BitString;
                    // The edit is also saved in the per-type dictionary, so a later switch back to
                    // this lane type restores it.
                    LaneTypeAttributesDict[LaneType] = editBitStringVM.BitString;
                }
            }
            else if (editingChild == ManeuverVMs)
            {
                editBitStringVM.Setup(typeof(AllowedManeuverBit), Maneuvers,
                    Common.Properties.Resources.Maneuvers);

                windowManager.ShowDialog(editBitStringVM);

                // user has edit string and constaint the bitstring
                if (editBitStringVM.State == DialogState.OK)
                {
                    var maneuverString = editBitStringVM.BitString;
                    // Writes when the current maneuvers are non-null and differ, or are null and
                    // the dialog returned a string. Null to null and equal strings leave the lane
                    // untouched.
                    if (!(Maneuvers == null || Maneuvers.Equals(maneuverString)) || (Maneuvers == null && maneuverString != null))
                    {
                        Maneuvers = editBitStringVM.BitString;
                    }
                }
            }
            else
                Logger.GetLog().Warn(String.Format("Object {0} is not a child or not editable", editingChild));
        }
        #endregion

        public static bool ValidateName(string name)
        {
            // Returns the shared validator's answer on whether the name holds only printable ASCII
            // characters.
            return Common.Validation.StringValidation.ContainPrintableAsciiCharactersOnly(name);
        }
    }
}

/*
 * Wraps a J2735 Connection model so the editor can show and edit it, with each property reading
 * and writing straight through to the model. Restriction and NodeXY children are kept in
 * view-model lists that mirror the model. AddChild and RemoveChild update those lists and forward
 * the same change to the model. NodeXY children also keep previous/next links to their neighbours.
 * Changes to either list, and every property-change notification, call MarkModified. EditChild
 * opens dialogs for restrictions or for the maneuver bit string and writes the result back to the
 * model.
 */
using Caliburn.Micro;
using Common.Attributes;
using Common.Collection;
using Common.Properties;
using Common.Utilities;
using IntersectionEditor.Exceptions;
using J2735;
using J2735.Exceptions;
using J2735.Siemens;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Linq.Expressions;
using Common;

namespace IntersectionEditor.ViewModels.Data
{
    /// <summary>
    /// View model for one lane connection; its Parent is expected to be the source
    /// GenericLaneViewModel, and DesLaneVM points at the destination lane.
    /// </summary>
    public class ConnectionViewModel : AbstractTopoObjectViewModel, IEditComplexChild, ICloneable
    {
        /// <summary>
        /// Dialog instances created once in the constructor and reused on every EditChild call; the
        /// bit-string dialog is re-initialised with Setup before each use.
        /// </summary>
        private readonly EditBitStringViewModel editBitStringVM;
        private readonly EditRestrictionsViewModel editRestrictionsVM;

        /// <summary>
        /// The wrapped model; every property getter and setter goes through it, so the view model
        /// keeps almost no state of its own.
        /// </summary>
        private readonly Connection connection;
        /// <summary>
        /// Backing field for DesLaneVM; the setter keeps the LaneID subscription and
        /// Connection.DesLane in step with it.
        /// </summary>
        private GenericLaneViewModel desLaneVM;

        public override string ToString()
        {
            return string.Format("{0}: {1}={2}; {3}={4}; {5}={6}", GetType().Name, "ConnectingLane", ConnectingLane,
                "IsRemoteConnection", IsRemoteConnection, "DesLaneVM", DesLaneVM);
        }

        /// <summary>
        /// AddChild and RemoveChild pass a child's DataModel on to this object's AddChild and
        /// RemoveChild, so the model tree follows the view-model tree.
        /// </summary>
        public override object DataModel => connection;

        [Browsable(false)]
        public override string DisplayText
        {
            get
            {
                // The secondary signal group appears only when it is non-zero, e.g. "Connection 3
                // (Lane 5, SG 2, 4)" versus "Connection 3 (Lane 5, SG 2)".
                if (SecondarySignalGroup != 0)
                    return string.Format("{0} {1} ({2} {3}, SG {4}, {5})", Resources.Connection, ConnectionID, Resources.Lane,
                        ConnectingLane, SignalGroup, SecondarySignalGroup);
                else
                    return string.Format("{0} {1} ({2} {3}, SG {4})", Resources.Connection, ConnectionID, Resources.Lane,
                        ConnectingLane, SignalGroup);
            }
        }

        public override void AddChild(ITopologyObjectViewModel childVM, int index = -1)
        {
            if (childVM is RestrictionUserTypeViewModel viewModel)
            {
                // A duplicate returns before anything changes, so the model is not given the child
                // a second time.
                if (RestrictionVMs.Contains(viewModel))
                {
                    Logger.GetLog().Debug($"{this} has already contained {viewModel}");
                    return;
                }

                viewModel.Parent = this;

                // A negative index appends; any other index inserts at that position.
                if (index < 0)
                    RestrictionVMs.Add(viewModel);
                else
                    RestrictionVMs.Insert(index, viewModel);
            }
            else if (childVM is NodeXYViewModel nodeXYViewModel)
            {
                if (NodeVMs.Contains(nodeXYViewModel))
                {
                    Logger.GetLog().Debug($"{this} has already contained {nodeXYViewModel}");
                    return;
                }

                // Besides the list position, each NodeXY carries Prev/Next links to its
                // neighbours, and both sides of each link have to be set here so the chain matches
                // NodeVMs.
                if (index < 0)
                {
                    // append at the end
                    NodeXYViewModel prevNodeXYViewModel = null;
                    if (NodeVMs.Count > 0)
                    {
                        prevNodeXYViewModel = NodeVMs[NodeVMs.Count - 1];
                    }
                    if (prevNodeXYViewModel != null)
                    {
                        prevNodeXYViewModel.NextNodeXYViewModel = nodeXYViewModel;
                    }
                    nodeXYViewModel.PrevNodeXYViewModel = prevNodeXYViewModel;
                    nodeXYViewModel.NextNodeXYViewModel = null;
                    NodeVMs.Add(nodeXYViewModel);
                }
                else
                {
                    // Inserting X at index 1 into [A, B] gives prev A and next B, then A.Next = X,
                    // X.Prev = A, B.Prev = X, X.Next = B, so the result is [A, X, B]. At index 0,
                    // ElementAtOrDefault(-1) returns null, so X becomes the head.
                    var prevNodeXYViewModel = NodeVMs.ElementAtOrDefault(index - 1);
                    var nextNodeXYViewModel = NodeVMs.ElementAtOrDefault(index);
                    if (prevNodeXYViewModel != null)
                    {
                        prevNodeXYViewModel.NextNodeXYViewModel = nodeXYViewModel;
                    }
                    nodeXYViewModel.PrevNodeXYViewModel = prevNodeXYViewModel;
                    if (nextNodeXYViewModel != null)
                    {
                        nextNodeXYViewModel.PrevNodeXYViewModel = nodeXYViewModel;
                    }
                    nodeXYViewModel.NextNodeXYViewModel = nextNodeXYViewModel;
                    // insert in the middle
                    NodeVMs.Insert(index, nodeXYViewModel);
                }
            }
            else
            {
                // An unsupported child throws before the model is touched, so the lists and the
                // model stay consistent.
                throw new InvalidViewModelException($"Invalid child view model {childVM}");
            }

            connection.AddChild(childVM.DataModel as ITopologyObject, index);
        }

        public override bool CanAddChild(Type childType, int index)
        {
            // Matches exact types only; the index is ignored.
            if (childType == typeof(RestrictionUserTypeViewModel) || childType == typeof(NodeXYViewModel))
                return true;

            return false;
        }

        public override void RemoveChild(ITopologyObjectViewModel childVM)
        {
            // The model removal happens first and for any child. Restrictions and NodeXY children
            // are then removed from their view-model lists; a NodeXY child is also unlinked from
            // its neighbours.
            connection.RemoveChild(childVM.DataModel as ITopologyObject);

            if (childVM is RestrictionUserTypeViewModel viewModel)
            {
                RestrictionVMs.Remove(viewModel);
            }
            else if (childVM is NodeXYViewModel nodeXYViewModel)
            {
                // Removing X from A–X–B links A and B to each other and clears X's own links, so a
                // detached node keeps no stale neighbours.
                var prevNodeXYViewModel = nodeXYViewModel.PrevNodeXYViewModel;
                var nextNodeXYViewModel = nodeXYViewModel.NextNodeXYViewModel;
                if (prevNodeXYViewModel != null)
                {
                    prevNodeXYViewModel.NextNodeXYViewModel = nextNodeXYViewModel;
                }
                if (nextNodeXYViewModel != null)
                {
                    nextNodeXYViewModel.PrevNodeXYViewModel = prevNodeXYViewModel;
                }
                nodeXYViewModel.PrevNodeXYViewModel = null;
                nodeXYViewModel.NextNodeXYViewModel = null;
                NodeVMs.Remove(nodeXYViewModel);
            }
            else
            {
                Logger.GetLog().Warn($"Cannot remove {childVM}");
            }
        }

        public override int ChildIndex(ITopologyObjectViewModel childVM)
        {
            throw new NotImplementedException();
        }


        public override string Tooltip
        {
            get
            {
                // Falls back to 0 as the source lane when the connection has no parent.
                byte sourceLaneID = 0;
                if (Parent != null)
                    sourceLaneID = (Parent as GenericLaneViewModel).LaneID;
                string tooltip = $"{Resources.ID}: {ConnectionID}\n" +
                                 $"{Resources.SourceLane}: {sourceLaneID}\n" +
                                 $"{Resources.DestinationLane}: {ConnectingLane}\n" +
                                 $"{Resources.SignalGroup}: {SignalGroup}";
                return tooltip;
            }
        }


        public void EditChild(IWindowManager windowManager, object editingChild)
        {
            // The caller passes one of the two collection properties, and this compares by
            // reference to pick which dialog to open.
            if (editingChild == RestrictionVMs)
            {
                windowManager.ShowDialog(editRestrictionsVM);
            }
            else if (editingChild == ManeuverVMs)
            {
                editBitStringVM.Setup(typeof(AllowedManeuverBit), Maneuver, Resources.Maneuvers);
                windowManager.ShowDialog(editBitStringVM);
                if (editBitStringVM.State == DialogState.OK)
                {
                    var maneuver = editBitStringVM.BitString;
                    // Maneuver is assigned only when the dialog's value differs, including a
                    // change from null to a value, so an unchanged result raises no Maneuver
                    // notification and does not mark the object modified. AllowedManeuvers is
                    // still rebuilt after every OK.
                    if ((Maneuver != null && !Maneuver.Equals(maneuver)) || (Maneuver == null && maneuver != null))
                    {
                        Maneuver = editBitStringVM.BitString;
                    }
                    AllowedManeuvers = CreateAllowedManeuversField(Maneuver);
                }
            }
            else
            {
                Logger.GetLog().Warn($"Object {editingChild} is not a child or not editable");
            }
        }

        /// <summary>
        /// Builds the readable maneuver list from a bit string of '0'/'1' characters, looking up
        /// each character at the position equal to the AllowedManeuverBit value's integer. If the
        /// characters at two such positions are '1', the result is the two localized names joined
        /// by "; ". A null string gives "". The string must be long enough for the largest enum
        /// value, or indexing throws IndexOutOfRangeException.
        /// </summary>
        private string CreateAllowedManeuversField(string maneuver)
        {
            string allowedManeuvers = "";
            if (maneuver == null)
                return allowedManeuvers;
            var bytes = maneuver?.ToCharArray();
            var values = Enum.GetValues(typeof(AllowedManeuverBit));
            bool first = true;
            foreach (AllowedManeuverBit val in values)
            {
                if (bytes != null && bytes[(int) val].Equals('1'))
                {
                    if (!first)
                        allowedManeuvers += "; ";
                    // The resource key is the enum member's name, so each AllowedManeuverBit
                    // member needs a matching resource entry.
                    allowedManeuvers += Resources.ResourceManager.GetString(val.ToString());
                    first = false;
                }
            }
            return allowedManeuvers;
        }

        public object Clone()
        {
            // Builds a new view model over the cloned model, so its child view models are rebuilt
            // from that clone by the constructor rather than copied. It keeps the same Parent
            // reference.
            var clonedConnection = connection.Clone() as Connection;
            var connectionViewModel = new ConnectionViewModel(clonedConnection) {Parent = Parent};
            return connectionViewModel;
        }

        [LocalizedDisplayName("ConnectionID")]
        public byte ConnectionID
        {
            get => connection.ConnectionID;
            set
            {
                connection.ConnectionID = value;
                // The ID is also written into the regional extension's connectionID, which keeps
                // the two copies equal. This assumes that extension chain is present.
                connection.GenericLaneRegionalSEQUENCE.regExtValue.Item.connectionID = value;
                NotifyOfPropertyChange(nameof(ConnectionID));
                NotifyOfPropertyChange(nameof(DisplayText));
                NotifyOfPropertyChange(nameof(Tooltip));
            }
        }

        [LocalizedDisplayName("ConnectingLane")]
        public byte ConnectingLane
        {
            // Reads the lane number inside the model's connectingLane, which
            // DesLaneVM_PropertyChanged also updates when the destination lane is renumbered.
            get => connection.connectingLane.lane;
            set
            {
                connection.connectingLane.lane = value;
                NotifyOfPropertyChange(nameof(ConnectingLane));
                NotifyOfPropertyChange(() => DisplayText);
            }
        }

        [Browsable(false)]
        public string Maneuver
        {
            get => connection.connectingLane.maneuver;
            private set
            {
                connection.connectingLane.maneuver = value;
                NotifyOfPropertyChange(nameof(Maneuver));
            }
        }
        
        public string AllowedManeuvers
        {
            get => connection.connectingLane.AllowedManeuvers;
            private set
            {
                connection.connectingLane.AllowedManeuvers = value;
                NotifyOfPropertyChange(nameof(AllowedManeuvers));
            }
        }

        [LocalizedDisplayName("IsRemoteConnection")]
        public bool IsRemoteConnection => connection.remoteIntersection != null;

        [Browsable(false)]
        public bool IsLocalConnection => connection.remoteIntersection == null;

        [LocalizedDisplayName("RemoteIntersectionID")]
        public ushort RemoteIntersectionID
        {
            get
            {
                // A local connection reports 0, and the setter ignores writes until a
                // remoteIntersection exists.
                if (connection.remoteIntersection != null)
                    return connection.remoteIntersection.Id;
                return 0;
            }
            set
            {
                if (connection.remoteIntersection == null)
                    return;
                connection.remoteIntersection.Id = value;
                NotifyOfPropertyChange(nameof(RemoteIntersectionID));
            }
        }

        [LocalizedDisplayName("RemoteRegion")]
        public ushort? RemoteRegion
        {
            get
            {
                // Reports null for a local connection; writes are ignored then, as with
                // RemoteIntersectionID.
                if (connection.remoteIntersection != null)
                    return connection.remoteIntersection.Region;
                return null;
            }
            set
            {
                if (connection.remoteIntersection == null)
                    return;
                connection.remoteIntersection.Region = value;
                NotifyOfPropertyChange(nameof(RemoteRegion));
            }
        }

        [LocalizedDisplayName("PrimarySignalGroup")]
        public byte SignalGroup
        {
            get => connection.SignalGroup;
            set
            {
                connection.SignalGroup = value;
                NotifyOfPropertyChange(nameof(SignalGroup));
                NotifyOfPropertyChange(() => DisplayText);
            }
        }

        [Browsable(false)]
        public GenericLaneViewModel DesLaneVM
        {
            get => desLaneVM;
            set
            {
                // Unsubscribes from the old lane before subscribing to the new one, so renumbering
                // a lane that is no longer the destination does not change ConnectingLane.
                if (desLaneVM != null)
                {
                    desLaneVM.PropertyChanged -= DesLaneVM_PropertyChanged;
                }
                desLaneVM = value;
                if (desLaneVM != null)
                {
                    desLaneVM.PropertyChanged += DesLaneVM_PropertyChanged;
                }
                // Passing null clears the model's DesLane as well.
                connection.DesLane = desLaneVM?.DataModel as GenericLane;
                NotifyOfPropertyChange(nameof(DesLaneVM));
                NotifyOfPropertyChange(() => DisplayText);
            }
        }

        private void DesLaneVM_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Copies the destination lane's new LaneID into ConnectingLane, so the connection
            // keeps pointing at the same lane after it is renumbered.
            if (e.PropertyName.Equals(nameof(GenericLaneViewModel.LaneID)))
            {
                ConnectingLane = DesLaneVM.LaneID;
            }
        }

        /// <summary>
        /// Created empty and never filled here; EditChild uses it as the reference that selects the
        /// maneuver dialog.
        /// </summary>
        [LocalizedDisplayName("Maneuvers")]
        public BindableCollection<BitStringViewModel> ManeuverVMs { get; private set; }
		
		[LocalizedDisplayName("Restrictions")]
        public ItemAwareCollection<RestrictionUserTypeViewModel> RestrictionVMs { get; private set; }

        [LocalizedDisplayName("SecondarySignalGroup")]
        public byte SecondarySignalGroup
        {
            get => connection.SecondarySignalGroup;
            set
            {
                connection.SecondarySignalGroup = value;
                NotifyOfPropertyChange(nameof(SecondarySignalGroup));
            }
        }

        [LocalizedDisplayName("Sign")]
        public TrafficStreamSignName Sign
        {
            get => connection.StaticRegulations.sign.ItemName;
            set
            {
                connection.StaticRegulations.sign.ItemName = value;
                NotifyOfPropertyChange(nameof(Sign));
            }
        }

        [Browsable(false)]
        public double ControlPointX
        {
            // The model stores control points at 100 times the exposed value: setting
            // ControlPointX = 1.5 stores X = 150, and reading it back gives 1.5. These setters
            // raise no change notification.
            get => connection.ControlPoint.X / 100.0;
            set
            {
                // Point is rebuilt with the untouched coordinate copied over, because only one
                // axis changes per setter.
                connection.ControlPoint = new Point(value * 100.0, connection.ControlPoint.Y);
            }
        }

        [Browsable(false)]
        public double ControlPointY
        {
            get => connection.ControlPoint.Y / 100.0;
            set
            {
                connection.ControlPoint = new Point(connection.ControlPoint.X, value * 100.0);
            }
        }

        [Browsable(false)]
        public bool IsPartialIntersectionConnection
        {
            get => connection.IsPartialIntersectionConnection;
            set
            {
                connection.IsPartialIntersectionConnection = value;
            }
        }

        [Browsable(false)]
        public BindableCollection<NodeXYViewModel> NodeVMs { get; private set; }
        private void InitializeNodeVMs()
        {
            // Subscribing before filling means each loaded node gets a NodeIndex from the handler
            // and also calls MarkModified.
            NodeVMs = new BindableCollection<NodeXYViewModel>();
            NodeVMs.CollectionChanged += NodeVMs_CollectionChanged;

            // A null node list or an empty NodeSetXY leaves NodeVMs empty.
            if (connection.nodeList == null)
                return;
            if (connection.nodeList.Item is NodeSetXY nodeSetXY)
            {
                NodeXY[] childrenNodeXY = nodeSetXY.NodeXY;
                if (childrenNodeXY == null || childrenNodeXY.Length == 0)
                    return;
                foreach (NodeXY nodeXY in childrenNodeXY)
                {
                    // AddChild with the default index appends, so the nodes keep model order and
                    // are linked to their neighbours one by one.
                    AddChild(TopologyObjectViewModelFactory.CreateNodeXYViewModel(nodeXY));
                }
            }
            else if (connection.nodeList.Item is ComputedLane computedLane)
            {
                throw new NotImplementedException();
            }
            else
            {
                throw new InvalidTopologyException("Invalid type of Connection.nodeList.Item");
            }
        }

        private void NodeVMs_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Every change renumbers all nodes by position, e.g. inserting at index 0 shifts each
            // existing NodeIndex up by one.
            for (int i = 0; i < NodeVMs.Count; i++)
            {
                if (NodeVMs[i] != null) NodeVMs[i].NodeIndex = i;
            }
            MarkModified();
        }

        public ConnectionViewModel(Connection connection)
        {
            this.connection = connection;
            // Order matters: both child lists exist and have their handlers attached before they
            // are loaded, and editRestrictionsVM is created only after the restrictions are
            // present.
            ManeuverVMs = new BindableCollection<BitStringViewModel>();
            editBitStringVM = new EditBitStringViewModel();
            RestrictionVMs = new ItemAwareCollection<RestrictionUserTypeViewModel>();
            RestrictionVMs.CollectionChanged += RestrictionVMs_CollectionChanged;
            InitializeRestrictionVMs();
            InitializeNodeVMs();
            editRestrictionsVM = new EditRestrictionsViewModel(this);
            // Attached last, so the loading above does not go through this handler. The collection
            // handlers, however, already call MarkModified during loading.
            PropertyChanged += MarkModifiedOnPropertyChanged;
        }

        private void RestrictionVMs_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            MarkModified();
        }


        private void InitializeRestrictionVMs()
        {
            // Each restriction goes in at its own model index, so RestrictionVMs keeps model
            // order.
            for (int i = 0; i < connection.Restrictions.Count; i++)
                AddChild(new RestrictionUserTypeViewModel(connection.Restrictions[i]), i);
        }

        public void ClearRemoteProperty()
        {
            // The Remote* setters return early once remoteIntersection is null, so they have to
            // run before it is cleared. ConnectingLane is reset to 0 along with them.
            RemoteRegion = null;
            RemoteIntersectionID = 0;
            ConnectingLane = 0;
            connection.remoteIntersection = null;
        }
    }
}

/*
 * Keeps ConnectionVMs as one flat list of every connection from every lane in the current
 * topology, for a matrix view. Setting TopologyVM rebuilds the list and moves the subscriptions
 * onto that topology's lane collection. Each lane's PropertyChanged then triggers a rebuild
 * whenever the set of connections differs, and lane add/remove events keep laneList in step.
 * Selection goes both ways: local changes are published as TopoObjectSelectedEventMessage, but
 * only while the Connection object type is active, and incoming messages update the field without
 * publishing again.
 */
using IntersectionEditor.EventMessages;
using IntersectionEditor.ViewModels.Data;
using J2735.Models;
using Caliburn.Micro;
using Common.ViewModels;
using System.ComponentModel.Composition;
using System.ComponentModel;
using System;
using System.Collections.Specialized;
using System.Linq;

namespace IntersectionEditor.ViewModels
{
    [Export(typeof(ConnectionMatrixViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class ConnectionMatrixViewModel : BaseViewModel, IHandle<TopoObjectSelectedEventMessage>, IHandle<RemoveRefPointEventMessage>, IHandle<ObjectTypeSelectionEventMessage>
    {
        /// <summary>
        /// The lane collection currently subscribed to; SubscribeCollection uses it to unhook the
        /// old handlers before hooking a new collection.
        /// </summary>
        INotifyCollectionChanged laneCollectionChanged = null;
        /// <summary>
        /// Set by ObjectTypeSelectionEventMessage; it decides whether selecting a row here is
        /// broadcast.
        /// </summary>
        ObjectType presentObjectType;


        public BindableCollection<ConnectionViewModel> ConnectionVMs { get; private set; }

        #region Initialization
        [ImportingConstructor]
        public ConnectionMatrixViewModel(IEventAggregator events) : base(events)
        {
            ConnectionVMs = new BindableCollection<ConnectionViewModel>();
            laneList = new BindableCollection<GenericLaneViewModel>();
        }
        #endregion Initialization

        /// <summary>
        /// A local copy of the topology's lanes; each rebuild walks this copy, not the topology
        /// itself.
        /// </summary>
        BindableCollection<GenericLaneViewModel> laneList;
        ConnectionViewModel selectedConnectionVM;
        public ConnectionViewModel SelectedConnectionVM
        {
            get => selectedConnectionVM;
            set
            {
                selectedConnectionVM = value;
                NotifyOfPropertyChange(nameof(SelectedConnectionVM));
                if (presentObjectType == ObjectType.Connection)
                {
                    // Source = this tags the message as coming from this matrix. The Handle method
                    // below sets the field without calling this setter, so an incoming selection
                    // is not published back out.
                    EventAggregator.PublishOnUIThread(new TopoObjectSelectedEventMessage(selectedConnectionVM) { Source = this });
                }
            }
        }

        AbstractTopologyViewModel topologyVM;
        public AbstractTopologyViewModel TopologyVM
        {
            get => topologyVM;
            set
            {
                topologyVM = value;
                ShowConnectionList();
            }
        }

        private void ShowConnectionList()
        {
            if (topologyVM == null) return;
            // Clears both lists first, so setting the same topology twice doesn't duplicate
            // entries.
            laneList.Clear();
            ConnectionVMs.Clear();

            SubscribeCollection(topologyVM.LaneVMs);
            foreach (GenericLaneViewModel laneVM in topologyVM.LaneVMs)
            {
                laneList.Add(laneVM);
            }

            foreach(var lvm in laneList)
            {
                // Connections are appended lane by lane in laneList order.
                ConnectionVMs.AddRange(lvm.ConnectionVMs);
            }
        }

        private void SubscribeCollection(INotifyCollectionChanged collectionChanged)
        {
            // If the same collection is subscribed again, nothing changes, so handlers are never
            // attached twice.
            if (laneCollectionChanged == collectionChanged) return;
            if (laneCollectionChanged != null)
            {
                laneCollectionChanged.CollectionChanged -= GenericLanes_CollectionChanged;
                // Expects the collection to be a BindableCollection<GenericLaneViewModel>; each
                // old lane's PropertyChanged handler is removed along with the collection handler.
                foreach (GenericLaneViewModel lvm in laneCollectionChanged as BindableCollection<GenericLaneViewModel>)
                {
                    lvm.PropertyChanged -= new PropertyChangedEventHandler(OnSubscribeSubObjectChanged);
                }
            }
            laneCollectionChanged = collectionChanged;
            laneCollectionChanged.CollectionChanged += GenericLanes_CollectionChanged;
            foreach (GenericLaneViewModel lvm in laneCollectionChanged as BindableCollection<GenericLaneViewModel>)
            {
                lvm.PropertyChanged += new PropertyChangedEventHandler(OnSubscribeSubObjectChanged);
            }
        }

        void OnSubscribeSubObjectChanged(object sender, PropertyChangedEventArgs e)
        {
            // Changes to "Selected" are ignored so that clicking a lane doesn't rebuild the list.
            if (e.PropertyName.Equals("Selected")) return;
            BindableCollection<ConnectionViewModel> tmpConnVMs = new BindableCollection<ConnectionViewModel>();
            foreach(var laneVM in laneList)
            {
                tmpConnVMs.AddRange(laneVM.ConnectionVMs);
            }
            // Skips the rebuild when both lists hold the same connections in the same number. With
            // ConnectionVMs {a,b} and a fresh {a,b} nothing happens; with a fresh {a,b,c} the
            // counts differ and the list is rebuilt.
            if (ConnectionVMs.All(tmpConnVMs.Contains) && ConnectionVMs.Count == tmpConnVMs.Count) return;

            ConnectionVMs.Clear();
            foreach (var laneVM in laneList)
                ConnectionVMs.AddRange(laneVM.ConnectionVMs);
        }

        void GenericLanes_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Removed lanes leave laneList, take their connections out of ConnectionVMs and stop
            // raising rebuilds.
            if (e.OldItems != null)
            {
                foreach (var item in e.OldItems)
                {
                    laneList.Remove(item as GenericLaneViewModel);
                    ConnectionVMs.RemoveRange((item as GenericLaneViewModel).ConnectionVMs);
                    (item as GenericLaneViewModel).PropertyChanged -= new PropertyChangedEventHandler(OnSubscribeSubObjectChanged);
                }
            }
            if (e.NewItems != null)
            {
                // New lanes are added to laneList and subscribed, but their connections are not
                // added here; they appear once a lane raises a property change other than
                // "Selected".
                foreach (var item in e.NewItems)
                {
                    if (laneList.Contains(item as GenericLaneViewModel)) continue;
                    laneList.Add(item as GenericLaneViewModel);
                    (item as GenericLaneViewModel).PropertyChanged += new PropertyChangedEventHandler(OnSubscribeSubObjectChanged);
                }
            }
        }

        public void Handle(TopoObjectSelectedEventMessage message)
        {
            if (!(message.SelectedObject is ConnectionViewModel)) return;
            selectedConnectionVM = message.SelectedObject as ConnectionViewModel;
            NotifyOfPropertyChange(nameof(SelectedConnectionVM));
        }

        /// <summary>
        /// Only ConnectionVMs is emptied; laneList and the subscriptions stay as they are.
        /// </summary>
        public void Handle(RemoveRefPointEventMessage message)
        {
            ConnectionVMs.Clear();
        }

        public void Handle(ObjectTypeSelectionEventMessage message)
        {
            presentObjectType = message.ObjectType;
        }
    }
}

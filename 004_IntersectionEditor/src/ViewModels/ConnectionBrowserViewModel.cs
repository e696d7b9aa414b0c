/*
 * Provides the connection tab of the object browser, where root items are lanes and their children
 * are connections. Add and Duplicate both open the shared CreateConnectionVM dialog modally, read
 * its selections once it closes and, only on OK with a source lane, hand the new connection to
 * that source lane's AddChildDelegate. Remove asks the connection's parent to drop it and then
 * moves the selection to the first remaining connection. The SelectedItem override and the event
 * handler keep the selection limited to connections or null.
 */
using System;
using System.ComponentModel.Composition;
using IntersectionEditor.Views;
using Common.Utilities;
using Common.ViewModels;
using IntersectionEditor.EventMessages;
using Caliburn.Micro;
using IntersectionEditor.ViewModels.Data;

namespace IntersectionEditor.ViewModels
{
    [Export(typeof(ConnectionBrowserViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class ConnectionBrowserViewModel : LaneBrowserViewModel
    {
        /// <summary>
        /// Used only to show CreateConnectionVM as a modal dialog, so Add and Duplicate block until
        /// the user closes it.
        /// </summary>
        private readonly IWindowManager windowManager;

        /// <summary>
        /// A single imported dialog instance is reused for every Add and Duplicate, so its lane and
        /// remote fields carry over from the previous use until they are set again.
        /// </summary>
        [Import]
        public CreateConnectionViewModel CreateConnectionVM { get; private set; }

        public override string ChildrenPath => "ConnectionVMs";
        public override bool AllowRootItemSelection => false;

        #region Toolbar Functionality
        [ImportingConstructor]
        public ConnectionBrowserViewModel(IEventAggregator events, IWindowManager windowManager) : base(events)
        {
           this.windowManager = windowManager;
        }

        protected override bool CanExecuteAdd()
        {
            // New connections need the topology's reference point, so the Add button stays
            // disabled until one exists.
            if (TopologyVM.RefPointVM == null) return false;
            return true;
        }

        protected override void ExecuteAdd()
        {
            // Refills both lane lists from the current topology before each showing, so lanes
            // added since the last dialog are offered.
            CreateConnectionVM.SetupLaneEntries(TopologyVM.LaneVMs);
            windowManager.ShowDialog(CreateConnectionVM);
            var src = CreateConnectionVM.SelectedSrcLaneVM;
            var des = CreateConnectionVM.SelectedDesLaneVM;
            // Cancelling or leaving the source unset creates nothing; des is read but only used
            // for local connections.
            if (CreateConnectionVM.State != DialogState.OK || src == null) return;
            var conn = CreateConnectionVM.CreatingRemoteConnection
                ? TopologyObjectViewModelFactory.CreateRemoteConnectionViewModel(TopologyVM.DefaultNewConnectionID, CreateConnectionVM.RemoteRegion, CreateConnectionVM.RemoteIntersectionID, CreateConnectionVM.RemoteLaneID)
                : TopologyObjectViewModelFactory.CreateConnectionViewModel(TopologyVM.DefaultNewConnectionID, des);
            // Only local connections take the partial-intersection flag; for a remote connection
            // the dialog's setter has already forced that flag to false.
            if(!CreateConnectionVM.CreatingRemoteConnection)
            {
                conn.IsPartialIntersectionConnection = CreateConnectionVM.CreatingPartialIntersectionConnection;
            }

            // The connection becomes a child of the source lane; -1 is passed unchanged as the
            // position argument.
            src.AddChildDelegate?.Invoke(conn, -1);
        }

        protected override bool CanExecuteRemove()
        {
            if (items.Count <= 0 || !(SelectedItem is ConnectionViewModel)) return false;
            return true;
        }

        protected override void ExecuteRemove()
        {
            if (!(SelectedItem is ConnectionViewModel conn)) return;
            // The parent, normally the source lane, owns the connection, so removal goes through
            // its delegate rather than the browser's items.
            ITopologyObjectViewModel par = conn.Parent;
            par.RemoveChildDelegate.Invoke(conn);
            // Picks the next selection only after removal, so the removed connection can't be
            // chosen again.
            ResetSelectedItem();
        }

        protected override bool CanExecuteDuplicate()
        {
            return SelectedItem is ConnectionViewModel;
        }

        protected override void ExecuteDuplicate()
        {
            if (!(SelectedItem is ConnectionViewModel conn)) return;
            // Duplicate uses the same dialog as Add and only changes the target; everything else
            // comes from Clone.
            CreateConnectionVM.SetupLaneEntries(TopologyVM.LaneVMs);
            windowManager.ShowDialog(CreateConnectionVM);
            var src = CreateConnectionVM.SelectedSrcLaneVM;
            var des = CreateConnectionVM.SelectedDesLaneVM;
            if (CreateConnectionVM.State != DialogState.OK || src == null) return;
            if (!(conn.Clone() is ConnectionViewModel newConn)) return;
            if (CreateConnectionVM.CreatingRemoteConnection)
            {
                (newConn.DataModel as J2735.Connection).remoteIntersection = J2735.J2735Factory.CreateIntersectionReferenceID();
                newConn.RemoteRegion = CreateConnectionVM.RemoteRegion;
                newConn.RemoteIntersectionID = CreateConnectionVM.RemoteIntersectionID;
                newConn.ConnectingLane = CreateConnectionVM.RemoteLaneID;
            }
            else
            {
                // Switching a cloned remote connection to local first removes its remote fields,
                // then points it at the chosen destination lane.
                newConn.ClearRemoteProperty();
                newConn.DesLaneVM = des;
                newConn.IsPartialIntersectionConnection = CreateConnectionVM.CreatingPartialIntersectionConnection;
            }


            src.AddChildDelegate?.Invoke(newConn, -1);
        }

        #endregion Toolbar Functionality

        /// <summary>
        /// Chooses the first connection of the first lane, in items order, that has any, or null if
        /// no lane has one. For lanes [A(0 connections), B(2)] this selects B.ConnectionVMs[0]. The
        /// loop treats every root item as a GenericLaneViewModel.
        /// </summary>
        public override void ResetSelectedItem()
        {
            SelectedItem = null;
            foreach (GenericLaneViewModel laneVM in items)
            {
                if (laneVM.ConnectionVMs.Count > 0)
                {
                    SelectedItem = laneVM.ConnectionVMs[0];
                    break;
                }
            }
        }

        public override ITopologyObjectViewModel SelectedItem
        {
            get => base.SelectedItem;
            set
            {
                // Values that are neither null nor a connection, such as a lane row, are ignored,
                // so the previous connection stays selected.
                if (value == null || value is ConnectionViewModel)
                {
                    base.SelectedItem = value;
                }
            }
        }

        /// <summary>
        /// Ignored while the browser is inactive. It writes the backing field directly, so the
        /// SelectedItem filter is bypassed and whatever object the message carries is stored.
        /// </summary>
        public override void Handle(TopoObjectSelectedEventMessage message)
        {
            if (!Active) return;
            var view = GetView("ObjectBrowserView") as ObjectBrowserView;
            selectedItem = message.SelectedObject;
            NotifyOfPropertyChange(nameof(SelectedItem));
            if (selectedItem == null) return;

            // Expanding the parent lane and scrolling to the item happen inside a try; any
            // exception, including one from a null view, is swallowed and the selection change
            // still stands.
            try
            {
                view.browserList.ExpandItem(selectedItem.Parent);
                view.browserList.BringItemIntoView(selectedItem);
            }
            catch (Exception)
            {
            }
        }
    }
}

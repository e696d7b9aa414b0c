/*
 * Serves as the modal dialog for creating or retargeting a lane connection. The caller fills both
 * lane lists with SetupLaneEntries, shows the dialog and reads SelectedSrcLaneVM,
 * SelectedDesLaneVM and the remote fields once it closes. The remote and local modes exclude each
 * other: turning remote on clears the destination lane and the partial-intersection flag.
 * CanExecuteOK checks whichever fields the current mode needs.
 */
using IntersectionEditor.ViewModels.Data;
using Caliburn.Micro;
using Common.ViewModels;
using System.ComponentModel.Composition;
using System.Collections.Generic;
using System.Windows.Input;
using IntersectionEditor.Views;

namespace IntersectionEditor.ViewModels
{
    [Export(typeof(CreateConnectionViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class CreateConnectionViewModel: DialogViewModel
    {
        /// <summary>
        /// The OK button: ExecuteOK, enabled by CanExecuteOK.
        /// </summary>
        public ICommand OKCommand { get; protected set; }

        /// <summary>
        /// OK needs a source lane in both modes. In remote mode it also needs the view to be
        /// attached with no validation error in the remote lane, region or intersection text boxes.
        /// In local mode it needs a destination lane other than the source, so source lane 3 with
        /// destination lane 3 is refused.
        /// </summary>
        protected virtual bool CanExecuteOK()
        {
            if (SelectedSrcLaneVM == null) return false;

            if (CreatingRemoteConnection)
            {
                // Without an attached view the validation state can't be read, so OK stays
                // disabled.
                if (!(GetView() is CreateConnectionView view)) return false;
                if (view.remoteLaneIDText.HasValidationError) return false;
                if (view.remoteRegionText.HasValidationError) return false;
                if (view.remoteIntersectionIDText.HasValidationError) return false;
                return true;
            }
            else
            {
                if (SelectedDesLaneVM == null) return false;
                if (SelectedDesLaneVM == SelectedSrcLaneVM) return false;
            }
            return true;
        }

        #region Lane entries
        /// <summary>
        /// Both lists hold the same lanes in the same order; ingress and egress are not filtered
        /// here.
        /// </summary>
        public BindableCollection<GenericLaneViewModel> IngressLaneEntries { get; private set; }
        public BindableCollection<GenericLaneViewModel> EgressLaneEntries { get; private set; }

        GenericLaneViewModel selectedSrcLaneVM;
        public GenericLaneViewModel SelectedSrcLaneVM 
        { 
            get => selectedSrcLaneVM;
            set
            {
                selectedSrcLaneVM = value;
                // Notifies through the property name so bindings and CanExecuteOK see the new
                // source lane.
                NotifyOfPropertyChange(() => SelectedSrcLaneVM);
            }
        }
        GenericLaneViewModel selectedDesLaneVM;
        public GenericLaneViewModel SelectedDesLaneVM 
        {
            get => selectedDesLaneVM;
            set
            {
                selectedDesLaneVM = value;
                NotifyOfPropertyChange(() => SelectedDesLaneVM);
            }
        }

        bool creatingRemoteConnection;
        public bool CreatingRemoteConnection
        {
            get => creatingRemoteConnection;
            set
            {
                // Raises CreatingLocalConnection as well, since that property is derived from this
                // flag.
                creatingRemoteConnection = value;
                NotifyOfPropertyChange(nameof(CreatingRemoteConnection));
                NotifyOfPropertyChange(nameof(CreatingLocalConnection));
                if (creatingRemoteConnection)
                {
                    // Entering remote mode drops any local destination and the partial flag, so a
                    // remote connection never carries either one.
                    SelectedDesLaneVM = null;
                    CreatingPartialIntersectionConnection = false;
                }
            }
        }

        bool creatingPartialIntersectionConnection;
        public bool CreatingPartialIntersectionConnection {
            get => creatingPartialIntersectionConnection;
            set
            {
                creatingPartialIntersectionConnection = value;
                NotifyOfPropertyChange(nameof(CreatingPartialIntersectionConnection));
                NotifyOfPropertyChange(nameof(CreatingLocalConnection));
            }
        }
        /// <summary>
        /// Always the opposite of CreatingRemoteConnection; it has no setter and is only
        /// recalculated when notified.
        /// </summary>
        public bool CreatingLocalConnection => !creatingRemoteConnection;

        /// <summary>
        /// Stored as a byte, so the remote lane ID range is 0 to 255.
        /// </summary>
        byte remoteLaneID;
        public byte RemoteLaneID
        {
            get => remoteLaneID;
            set
            {
                remoteLaneID = value;
                NotifyOfPropertyChange(nameof(RemoteLaneID));
            }
        }

        /// <summary>
        /// Nullable, so a remote target can be given without a region.
        /// </summary>
        ushort? remoteRegion;
        public ushort? RemoteRegion
        {
            get => remoteRegion;
            set
            {
                remoteRegion = value;
                NotifyOfPropertyChange(nameof(RemoteRegion));
            }
        }

        ushort remoteIntersectionID;
        public ushort RemoteIntersectionID
        {
            get => remoteIntersectionID;
            set
            {
                remoteIntersectionID = value;
                NotifyOfPropertyChange(nameof(RemoteIntersectionID));
            }
        }
        #endregion Lane entries

        #region Initialization
        [ImportingConstructor]
        public CreateConnectionViewModel(IEventAggregator events) : base(events)
        {
            IngressLaneEntries = new BindableCollection<GenericLaneViewModel>();
            EgressLaneEntries = new BindableCollection<GenericLaneViewModel>();
        }

        /// <summary>
        /// Replaces both lists with every lane in laneVMs. The current selections are not cleared,
        /// so a lane chosen in an earlier showing stays selected.
        /// </summary>
        public void SetupLaneEntries(IList<GenericLaneViewModel> laneVMs)
        {
            IngressLaneEntries.Clear();
            EgressLaneEntries.Clear();

            foreach (var laneVM in laneVMs)
            {
                IngressLaneEntries.Add(laneVM);
                EgressLaneEntries.Add(laneVM);
            }
        }
        #endregion Initialization
    }
}

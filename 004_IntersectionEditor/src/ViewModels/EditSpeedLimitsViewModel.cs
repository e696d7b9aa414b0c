/*
 * Backs a dialog that edits a topology object's speed limits. The list it shows is the topology
 * view model's own SpeedLimitVMs collection, so every change goes through that object. Adding
 * builds a new J2735 speed limit, wraps it in a view model and passes it to AddChild. Removing
 * passes the chosen row to RemoveChild.
 */
using Caliburn.Micro;
using Common.ViewModels;
using DevExpress.Mvvm;
using IntersectionEditor.ViewModels.Data;
using J2735;
using System.Windows.Input;

namespace IntersectionEditor.ViewModels
{
    public class EditSpeedLimitsViewModel : DialogViewModel
    {
        private AbstractTopologyViewModel topologyVM;
        public BindableCollection<RegulatorySpeedLimitViewModel> SpeedLimitVMs => topologyVM.SpeedLimitVMs;

        public EditSpeedLimitsViewModel(AbstractTopologyViewModel topologyVM)
            : base(null)
        {
            this.topologyVM = topologyVM;
        }


        #region Command and Data

        public ICommand AddItemCommand { get; private set; }
        public ICommand<object> RemoveItemCommand { get; private set; }


        private void ExecuteAddItem()
        {
            RegulatorySpeedLimit speedLimit = J2735.J2735Factory.CreateRegulatorySpeedLimit();
            RegulatorySpeedLimitViewModel newVM = TopologyObjectViewModelFactory.CreateRegulatorySpeedLimitViewModel(speedLimit);
            topologyVM.AddChild(newVM, -1);
        }

        private bool CanExecuteAddItem()
        {
            // Adding stays enabled only while the list is below SpeedLimitList.MAX_SIZE, so a full
            // list accepts no more entries.
            return SpeedLimitVMs.Count < SpeedLimitList.MAX_SIZE;
        }

        private void ExecuteRemoveItem(object row)
        {
            // A row that is not an ITopologyObjectViewModel becomes null through the as cast, and
            // that null is what RemoveChild receives.
            topologyVM.RemoveChild(row as ITopologyObjectViewModel);
        }

        #endregion Command and Data
    }
}

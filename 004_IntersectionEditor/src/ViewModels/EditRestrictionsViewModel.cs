/*
 * Serves as the dialog for editing the restriction user types of a single connection.
 * RestrictionVMs reads the connection's own collection, Add wraps a new J2735 restriction and
 * makes it a child of the connection, and Remove hands the chosen row back to the connection.
 * Unlike the attribute dialogs, no add limit is checked here.
 */
using Caliburn.Micro;
using Common.ViewModels;
using IntersectionEditor.ViewModels.Data;
using J2735;
using DevExpress.Mvvm;
using System.Windows.Input;

namespace IntersectionEditor.ViewModels
{
    class EditRestrictionsViewModel: DialogViewModel
    {
        private readonly ConnectionViewModel connectionVM;

        public BindableCollection<RestrictionUserTypeViewModel> RestrictionVMs => connectionVM.RestrictionVMs;

        /// <summary>
        /// The null goes to the DialogViewModel constructor as its event aggregator.
        /// </summary>
        public EditRestrictionsViewModel(ConnectionViewModel connVM): base(null)
        {
            connectionVM = connVM;
        }


        public ICommand AddItemCommand { get; private set; }
        public ICommand<object> RemoveItemCommand { get; private set; }

        private void ExecuteAddItem()
        {
            var restriction = J2735Factory.CreateRestrictionUserType();
            RestrictionUserTypeViewModel restrVM = TopologyObjectViewModelFactory.CreateRestrictionUserTypeViewModel(restriction);
            connectionVM.AddChild(restrVM);
        }

        private void ExecuteRemoveItem(object row)
        {
            // A row that isn't an ITopologyObjectViewModel reaches the connection as null.
            connectionVM.RemoveChild(row as ITopologyObjectViewModel);
        }
    }
}

/*
 * Serves as the dialog for editing one node's node-attribute list. NodeAttributeXYVMs reads the
 * node's collection directly, so the grid and the add limit always show the node's current
 * contents. Add builds a J2735 node attribute, wraps it and makes it a child of the node; Remove
 * hands the selected row back to the node.
 */
using IntersectionEditor.ViewModels.Data;
using J2735;
using Caliburn.Micro;
using Common.ViewModels;
using DevExpress.Mvvm;
using System.Windows.Input;

namespace IntersectionEditor.ViewModels
{
    public class EditNodeAttributeXYViewModel: DialogViewModel
    {
        public BindableCollection<NodeAttributeXYViewModel> NodeAttributeXYVMs => nodeXYVM.NodeAttributeXYVMs;

        NodeXYViewModel nodeXYVM;

        /// <summary>
        /// The null goes to the DialogViewModel constructor as its event aggregator.
        /// </summary>
        public EditNodeAttributeXYViewModel(NodeXYViewModel nodeXYVM): base(null)
        {
            this.nodeXYVM = nodeXYVM;
        }

        #region Node Set Operation
        public ICommand AddItemCommand { get; private set; }
        public ICommand<object> RemoveItemCommand { get; private set; }

        private void ExecuteAddItem()
        {
            var attribute = J2735Factory.CreateNodeAttributeXY();
            NodeAttributeXYViewModel nodeAttributeXYVM = TopologyObjectViewModelFactory.CreateNodeAttributeXYViewModel(attribute);
            nodeXYVM.AddChild(nodeAttributeXYVM);
        }

        private bool CanExecuteAddItem()
        {
            // Adding is blocked once the node holds MAX_NUMBER_OF_NODE_ATTRIBUTE attributes; the
            // count is re-read from the node on each check.
            return NodeAttributeXYVMs.Count < NodeAttributeXYList.MAX_NUMBER_OF_NODE_ATTRIBUTE;
        }

        private void ExecuteRemoveItem(object row) 
        {
            // A row that isn't an ITopologyObjectViewModel reaches the node as null.
            nodeXYVM.RemoveChild(row as ITopologyObjectViewModel);
        }
        #endregion
    }
}

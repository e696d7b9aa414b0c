/*
 * Dialog view model for editing a node's list of regulatory speed limits. It works directly on the
 * node view model's own collection. Adding builds a new J2735 speed limit, wraps it in a view
 * model and hands it to the node. Removing also goes through the node, so the node keeps control
 * of its list.
 */
using Caliburn.Micro;
using Common.Properties;
using Common.Utilities;
using Common.ViewModels;
using J2735;
using IntersectionEditor.ViewModels.Data;
using DevExpress.Mvvm.Native;
using System;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Input;
using System.Linq;

namespace IntersectionEditor.ViewModels
{
    public class EditSpeedLimitsForNodeXYViewModel : Common.ViewModels.DialogViewModel
    {
        public BindableCollection<RegulatorySpeedLimitViewModel> SpeedLimitVMs
        {
            // The collection is returned as is, not copied, so edits made through the node show up
            // here at once.
            get { return this.nodeXYViewModel.SpeedLimitVMs; }
        }

        public EditSpeedLimitsForNodeXYViewModel(NodeXYViewModel nodeXYViewModel) : base(null)
        {
            this.nodeXYViewModel = nodeXYViewModel;
        }    

        public ICommand AddItemCommand { get; private set; }

        public DevExpress.Mvvm.ICommand<object> RemoveItemCommand { get; private set; }


        private void ExecuteAddItem()
        {
            RegulatorySpeedLimit regSpeedLimit = J2735Factory.CreateRegulatorySpeedLimit();
            RegulatorySpeedLimitViewModel vm = TopologyObjectViewModelFactory.CreateRegulatorySpeedLimitViewModel(regSpeedLimit);
            this.nodeXYViewModel.AddChildToSpeedLimitAttributeList(vm, -1);
        }

        private bool CanExecuteAddItem()
        {
            // Strict less-than lets the list reach MAX_SIZE but never go past it. Add stays
            // enabled at MAX_SIZE - 1 and is disabled once the list is full.
            return SpeedLimitVMs.Count < SpeedLimitList.MAX_SIZE;// Max 9 speed data frames allowed per MAP message
        }

        private void ExecuteRemoveItem(object row)
        {
            // The 'as' cast turns a row of any other type into null before it reaches the node.
            nodeXYViewModel.RemoveChildFromSpeedLimitAttributeList(row as ITopologyObjectViewModel);
        }

        private NodeXYViewModel nodeXYViewModel;
    }
}

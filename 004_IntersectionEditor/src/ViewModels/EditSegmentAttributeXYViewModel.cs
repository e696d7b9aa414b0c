/*
 * Provides the shared base for the enabled and disabled segment attribute dialogs of a node.
 * Subclasses override SegmentAttributeXYVMs to pick which list of the node is edited and override
 * the add and remove actions. The common add check compares that list's count with the J2735
 * segment attribute maximum.
 */
using IntersectionEditor.ViewModels.Data;
using Caliburn.Micro;
using Common.ViewModels;
using DevExpress.Mvvm;
using System.Windows.Input;

namespace IntersectionEditor.ViewModels
{
    public class EditSegmentAttributeXYViewModel: DialogViewModel
    {
        /// <summary>
        /// The node whose segment attribute lists are edited; subclasses use it to add and remove
        /// items.
        /// </summary>
        protected NodeXYViewModel nodeXYVM;
        public virtual BindableCollection<SegmentAttributeXYViewModel> SegmentAttributeXYVMs { get; }

        public EditSegmentAttributeXYViewModel(NodeXYViewModel nodeXYVM)
        {
            this.nodeXYVM = nodeXYVM;
        }

        public ICommand AddItemCommand { get; protected set; }
        public ICommand<object> RemoveItemCommand { get; protected set; }

        protected virtual void ExecuteAddItem() { }
        protected bool CanExecuteAddItem()
        {
            // Counts whichever list the subclass exposes, so the enabled and disabled lists are
            // each capped separately at MAX_NUMBER_OF_SEGMENT_ATTRIBUTE.
            return SegmentAttributeXYVMs.Count < J2735.SegmentAttributeXYList.MAX_NUMBER_OF_SEGMENT_ATTRIBUTE;
        }
        protected virtual void ExecuteRemoveItem(object row) { }
    }
}

/*
 * Edits the enabled segment attribute list of one node. SegmentAttributeXYVMs points at the node's
 * EnabledSegmentAttributeXYVMs, so the base class's count limit applies to that list. New
 * attributes are built from the J2735 factory and wrapped before being added to the node, and
 * removal goes back through the node.
 */
using IntersectionEditor.ViewModels.Data;
using J2735;
using Caliburn.Micro;

namespace IntersectionEditor.ViewModels
{
    public class EditEnabledSegmentAttributeXYViewModel : EditSegmentAttributeXYViewModel
    {
        public override BindableCollection<SegmentAttributeXYViewModel> SegmentAttributeXYVMs => nodeXYVM.EnabledSegmentAttributeXYVMs;

        public EditEnabledSegmentAttributeXYViewModel(NodeXYViewModel nodeXYVM) : base(nodeXYVM) { }

        protected override void ExecuteAddItem()
        {
            var attribute = J2735Factory.CreateSegmentAttributeXY();
            SegmentAttributeXYViewModel segmentAttributeXYVM = TopologyObjectViewModelFactory.CreateSegmentAttributeXYViewModel(attribute);
            nodeXYVM.AddChildToEnabledAttributeList(segmentAttributeXYVM);
        }
        protected override void ExecuteRemoveItem(object row)
        {
            // A row that isn't an ITopologyObjectViewModel reaches the node as null.
            nodeXYVM.RemoveChildFromEnabledAttributeList(row as ITopologyObjectViewModel);
        }
    }
}

/*
 * Edits the disabled segment attribute list of one node. SegmentAttributeXYVMs points at the
 * node's DisabledSegmentAttributeXYVMs, so the base class's count limit applies to that list.
 * Adding wraps a new J2735 attribute in a view model and passes it to the node's disabled list,
 * and removing passes the chosen row back to the node.
 */
using IntersectionEditor.ViewModels.Data;
using J2735;
using Caliburn.Micro;

namespace IntersectionEditor.ViewModels
{
    public class EditDisabledSegmentAttributeXYViewModel : EditSegmentAttributeXYViewModel
    {
        public override BindableCollection<SegmentAttributeXYViewModel> SegmentAttributeXYVMs => nodeXYVM.DisabledSegmentAttributeXYVMs;

        public EditDisabledSegmentAttributeXYViewModel(NodeXYViewModel nodeXYVM) : base(nodeXYVM) { }

        protected override void ExecuteAddItem()
        {
            var attribute = J2735Factory.CreateSegmentAttributeXY();
            SegmentAttributeXYViewModel segmentAttributeXYVM = TopologyObjectViewModelFactory.CreateSegmentAttributeXYViewModel(attribute);
            nodeXYVM.AddChildToDisabledAttributeList(segmentAttributeXYVM);
        }
        protected override void ExecuteRemoveItem(object row)
        {
            // A row that isn't an ITopologyObjectViewModel reaches the node as null.
            nodeXYVM.RemoveChildFromDisabledAttributeList(row as ITopologyObjectViewModel);
        }
    }
}

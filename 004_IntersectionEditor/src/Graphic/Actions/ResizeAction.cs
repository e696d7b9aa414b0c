/*
 * Resizes a border point pair by a signed delta as an undoable action, recalculating after each
 * change. Undo resizes by the negated delta.
 */
using DynamicGeometry;
using GuiLabs.Undo;
using IntersectionEditor.Graphic.Figures;

namespace IntersectionEditor.Graphic.Actions
{
    public class ResizeAction : GeometryAction
    {
        private BorderPointPair border;
        private double delta;

        public ResizeAction(Drawing drawing, BorderPointPair border, double delta) : base(drawing)
        {
            this.border = border;
            this.delta = delta;
        }

        protected override void ExecuteCore()
        {
            border.Resize(this.delta);
            border.Recalculate();
        }

        protected override void UnExecuteCore()
        {
            border.Resize(0.0 - delta);
            border.Recalculate();
        }

        public override bool TryToMerge(IAction followingAction)
        {
            // Follow-ups on the same border merge: each is applied at once and its delta summed.
            // For example, deltas 2 and 3 leave a delta of 5, and undo resizes by -5.
            if (followingAction is ResizeAction resize && resize.border == this.border)
            {
                border.Resize(resize.delta);
                delta += resize.delta;

                border.Recalculate();

                return true;
            }

            return false;
        }
    }
}

/*
 * Removes a child graphic from its parent as an undoable action, remembering where the child sat
 * so undo can put it back in the same place.
 */
using GuiLabs.Undo;

namespace IntersectionEditor.Graphic.Actions
{
    public class RemoveChildGraphicAction : IAction
    {
        private ITopoObjectGraphic parentGraphic;
        private readonly ITopoObjectGraphic childGraphic;
        private int index;

        public bool AllowToMergeWithPrevious { get; set; }

        public RemoveChildGraphicAction(ITopoObjectGraphic parentGraphic, ITopoObjectGraphic childGraphic)
        {
            this.parentGraphic = parentGraphic;
            this.childGraphic = childGraphic;
            // Stays -1 until Execute stores the position returned by RemoveChild. UnExecute passes
            // that position back to AddChild.
            index = -1;
        }

        public bool CanExecute()
        {
            return true;
        }

        public bool CanUnExecute()
        {
            return true;
        }

        public void Execute()
        {
            index = parentGraphic.RemoveChild(childGraphic);
        }

        public bool TryToMerge(IAction followingAction)
        {
            return false;
        }

        public void UnExecute()
        {
            parentGraphic.AddChild(childGraphic, index);
        }
    }
}

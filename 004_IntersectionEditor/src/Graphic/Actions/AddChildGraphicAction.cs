/*
 * Wraps inserting a child graphic into a parent graphic as an undoable action. Execute inserts the
 * child at the stored position and UnExecute removes that same child again. Both directions are
 * always allowed, and the action never merges with a following one.
 */
using IntersectionEditor.Graphic.Behaviors;
using GuiLabs.Undo;

namespace IntersectionEditor.Graphic.Actions
{
    public class AddChildGraphicAction : IAction
    {
        public bool AllowToMergeWithPrevious { get; set; }

        private ITopoObjectGraphic parentGraphic;

        private readonly ITopoObjectGraphic childGraphic;

        /// <summary>
        /// Only Execute uses this position; undo removes the child by reference, so it needs no
        /// index.
        /// </summary>
        private readonly int index;

        public AddChildGraphicAction(ITopoObjectGraphic parentGraphic, ITopoObjectGraphic childGraphic, int index)
        {
            this.parentGraphic = parentGraphic;
            this.childGraphic = childGraphic;

            this.index = index;
        }

        #region IAction Members
        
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
            parentGraphic.AddChild(childGraphic, index);
        }

        public bool TryToMerge(IAction followingAction)
        {
            return false; 
        }

        public void UnExecute()
        {
            parentGraphic.RemoveChild(childGraphic);
        }

        #endregion
    }
}

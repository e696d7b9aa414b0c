// Stand-in for GuiLabs.Undo: IAction, written from this repository's callers (Common.Actions.ChangePropertyAction, IntersectionEditor.Graphic.Actions).
namespace GuiLabs.Undo
{
    /// <summary>
    /// An undoable step.
    /// </summary>
    public interface IAction
    {
        /// <summary>
        /// Set on an action that may be folded into the action recorded just before it; the
        /// earlier action's <see cref="TryToMerge"/> checks it.
        /// </summary>
        bool AllowToMergeWithPrevious { get; set; }

        void Execute();

        void UnExecute();

        bool CanExecute();

        bool CanUnExecute();

        /// <summary>
        /// Tries to take over the following action. On success this action has applied the
        /// following one's effect and now undoes both; the following action is then neither
        /// executed nor recorded.
        /// </summary>
        bool TryToMerge(IAction followingAction);
    }
}

/*
 * Rotates a location-plan graphic as an undoable action. The rotation is set on both the view
 * model and the figure before a recalculation and redraw. The old rotation is read from the view
 * model at construction.
 */
using GuiLabs.Undo;
using IntersectionEditor.Graphic.Figures;
using IntersectionEditor.ViewModels.Data;

namespace IntersectionEditor.Graphic.Actions
{
    class RotateLocationPlanGraphicAction : IAction
    {
        protected LocationPlanViewModel viewModel;
        protected LocationPlanFigure figure;

        protected double newRotation;
        protected double oldRotation;

        public bool AllowToMergeWithPrevious { get ; set ; }

        /// <summary>
        /// Defaults merging off, so this action begins a new undo step.
        /// </summary>
        public RotateLocationPlanGraphicAction(LocationPlanViewModel viewModel, LocationPlanFigure figure, double newRotation) :
            this(viewModel, figure, newRotation, false)
        {
        }

        public RotateLocationPlanGraphicAction(LocationPlanViewModel viewModel, LocationPlanFigure figure, double newRotation, bool allowToMergeWithPrevious)
        {
            this.viewModel = viewModel;
            this.figure = figure;
            this.newRotation = newRotation;

            this.oldRotation = viewModel.Rotation;
            this.AllowToMergeWithPrevious = allowToMergeWithPrevious;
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
            DoRotate();
        }

        public bool TryToMerge(IAction followingAction)
        {
            // A following rotation marked AllowToMergeWithPrevious replaces only the target angle
            // and reapplies it. The old angle stays, so rotating from 0 through 15 to 40 merges
            // into one step that undo returns to 0.
            if (followingAction is RotateLocationPlanGraphicAction action && action.AllowToMergeWithPrevious)
            {
                newRotation = action.newRotation;

                DoRotate();
                return true;
            }
            return false;
        }

        public void UnExecute()
        {
            viewModel.Rotation = oldRotation;
            figure.Rotation = oldRotation;
            figure.RecalculateAndUpdateVisual();
        }

        private void DoRotate()
        {
            viewModel.Rotation = newRotation;
            figure.Rotation = newRotation;
            figure.RecalculateAndUpdateVisual();
        }
    }
}

/*
 * Resizes a location-plan graphic as an undoable action. Width and height are written to both the
 * view model and the figure, and the figure is then recalculated and redrawn. The old size is read
 * from the view model when the action is built. A following action created with
 * AllowToMergeWithPrevious replaces the target size but keeps that old size, so a resize drag
 * becomes one undo step.
 */
using GuiLabs.Undo;
using IntersectionEditor.Graphic.Figures;
using IntersectionEditor.ViewModels.Data;

namespace IntersectionEditor.Graphic.Actions
{
    class ResizeLocationPlanGraphicAction : IAction
    {
        protected LocationPlanViewModel viewModel;
        protected LocationPlanFigure figure;

        protected double newWidth;
        protected double newHeight;
        protected double oldWidth;
        protected double oldHeight;

        public bool AllowToMergeWithPrevious { get ; set ; }

        /// <summary>
        /// Convenience form with merging off, so the action starts its own undo step.
        /// </summary>
        public ResizeLocationPlanGraphicAction(LocationPlanViewModel viewModel, LocationPlanFigure figure, double newWidth, double newHeight) : 
            this(viewModel, figure, newWidth, newHeight, false)
        {
        }

        public ResizeLocationPlanGraphicAction(LocationPlanViewModel viewModel, LocationPlanFigure figure, double newWidth, double newHeight, bool allowToMergeWithPrevious)
        {
            this.viewModel = viewModel;
            this.figure = figure;
            this.newWidth = newWidth;
            this.newHeight = newHeight;

            this.oldWidth = viewModel.Width;
            this.oldHeight = viewModel.Height;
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
            DoResize();
        }

        public bool TryToMerge(IAction followingAction)
        {
            // For example, starting at 100 by 50 and merging steps to 120 by 60 and then 150 by 75
            // leaves the action with new 150 by 75 and old 100 by 50, so undo returns to the
            // original size.
            if (followingAction is ResizeLocationPlanGraphicAction action && action.AllowToMergeWithPrevious)
            {
                newWidth = action.newWidth;
                newHeight = action.newHeight;

                DoResize();
                return true;
            }
            return false;
        }

        public void UnExecute()
        {
            viewModel.Width = oldWidth;
            viewModel.Height = oldHeight;
            figure.Width = oldWidth;
            figure.Height = oldHeight;

            figure.RecalculateAndUpdateVisual();
        }

        private void DoResize()
        {
            viewModel.Width = newWidth;
            viewModel.Height = newHeight;
            figure.Width = newWidth;
            figure.Height = newHeight;
            figure.RecalculateAndUpdateVisual();
        }
    }
}

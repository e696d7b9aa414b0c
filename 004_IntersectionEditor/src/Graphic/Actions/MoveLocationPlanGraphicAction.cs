/*
 * Moves a location-plan graphic to a new center as an undoable action. The center is written to
 * both the view model and the figure, and the figure is then redrawn. Actions created with
 * AllowToMergeWithPrevious set fold into the action before them, so a drag made of many small
 * moves becomes one undo step.
 */
using GuiLabs.Undo;
using IntersectionEditor.Graphic.Figures;
using IntersectionEditor.ViewModels.Data;
using System.Windows;

namespace IntersectionEditor.Graphic.Actions
{
    class MoveLocationPlanGraphicAction : IAction
    {
        protected LocationPlanViewModel viewModel;
        protected LocationPlanFigure figure;

        protected Point newCoord;
        protected Point oldCoord;

        public bool AllowToMergeWithPrevious { get; set; }

        public MoveLocationPlanGraphicAction(LocationPlanViewModel viewModel, LocationPlanFigure figure, double newX, double newY) : 
            this(viewModel, figure, newX, newY, false)
        {
        }

        public MoveLocationPlanGraphicAction(LocationPlanViewModel viewModel, LocationPlanFigure figure, double newX, double newY, bool allowToMergeWithPrevious)
        {
            this.viewModel = viewModel;
            this.figure = figure;

            this.newCoord = new Point(newX, newY);
            // The start point comes from the view model at construction, and merging never
            // replaces it.
            this.oldCoord = new Point(viewModel.X, viewModel.Y);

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
            DoMove();
        }

        public bool TryToMerge(IAction followingAction)
        {
            // The merge condition checks the following action's flag, not this one's. For example,
            // a drag from (0,0) through (12,15) to (20,30) leaves the merged action holding new
            // (20,30) and old (0,0), so undo jumps straight back to the start.
            if (followingAction is MoveLocationPlanGraphicAction action && action.AllowToMergeWithPrevious)
            {
                newCoord = action.newCoord;

                DoMove();
                return true;
            }

            return false;
        }

        public void UnExecute()
        {
            viewModel.X = oldCoord.X;
            viewModel.Y = oldCoord.Y;
            figure.Coordinates = oldCoord;
            figure.RecalculateAndUpdateVisual();
        }

        private void DoMove()
        {
            viewModel.X = newCoord.X;
            viewModel.Y = newCoord.Y;
            figure.Coordinates = newCoord;
            figure.RecalculateAndUpdateVisual();
        }
    }
}

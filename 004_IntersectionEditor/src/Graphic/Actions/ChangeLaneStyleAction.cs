/*
 * Provides an undoable change of a lane's border style. The style is applied to the LaneFigure
 * that must sit at index 0 of the graphic's figures.
 */
using DynamicGeometry;
using GuiLabs.Undo;
using IntersectionEditor.Graphic.Figures;

namespace IntersectionEditor.Graphic.Actions
{
    public class ChangeLaneStyleAction: IAction
    {
        private LaneGraphic laneGraphic;        
        private IFigureStyle newStyle;
        private IFigureStyle oldStyle;

        public bool AllowToMergeWithPrevious { get ; set; }

        public ChangeLaneStyleAction(LaneGraphic laneGraphic, IFigureStyle newStyle)
        {
            this.laneGraphic = laneGraphic;            
            this.newStyle = newStyle;
            // The old style is captured when the action is built, not when it first runs, so the
            // action must be constructed before the style changes. UnExecute restores exactly this
            // captured value.
            oldStyle = (laneGraphic.Figures[0] as LaneFigure).Border.Style;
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
            (laneGraphic.Figures[0] as LaneFigure).Border.Style = newStyle;
        }

        public bool TryToMerge(IAction followingAction)
        {
            return false;
        }

        public void UnExecute()
        {
            (laneGraphic.Figures[0] as LaneFigure).Border.Style = oldStyle;
            
        }
    }
}

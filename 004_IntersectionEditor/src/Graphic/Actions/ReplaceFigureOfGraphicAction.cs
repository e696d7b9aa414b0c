/*
 * Swaps one topology figure for another inside a graphic as an undoable action. Execute points the
 * new figure's TopoGraphic at the graphic and clears the old figure's, moves drawing membership
 * from old to new, and then swaps the two in the graphic's Figures collection. UnExecute does the
 * same in reverse.
 */
using GuiLabs.Undo;

namespace IntersectionEditor.Graphic.Actions
{
    public class ReplaceFigureOfGraphicAction : IAction
    {
        private ITopoObjectGraphic graphic;
        private Figures.ITopologyFigure oldFigure;
        private Figures.ITopologyFigure newFigure;

        public bool AllowToMergeWithPrevious { get ; set ; }

        public ReplaceFigureOfGraphicAction(ITopoObjectGraphic graphic, Figures.ITopologyFigure oldFigure, Figures.ITopologyFigure newFigure)
        {
            this.graphic = graphic;
            this.oldFigure = oldFigure;
            this.newFigure = newFigure;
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
            newFigure.TopoGraphic = graphic;
            oldFigure.TopoGraphic = null;

            oldFigure.RemoveFromDrawing();
            newFigure.AddToDrawing();

            graphic.Figures.Remove(oldFigure);
            // The incoming figure is added with Add rather than inserted at the old figure's
            // position, so figure order can change across execute and undo.
            graphic.Figures.Add(newFigure);
            
        }

        public bool TryToMerge(IAction followingAction)
        {
            return false;
        }

        public void UnExecute()
        {
            oldFigure.TopoGraphic = graphic;
            newFigure.TopoGraphic = null;

            newFigure.RemoveFromDrawing();
            oldFigure.AddToDrawing();

            graphic.Figures.Remove(newFigure);
            graphic.Figures.Add(oldFigure);
        }
    }
}

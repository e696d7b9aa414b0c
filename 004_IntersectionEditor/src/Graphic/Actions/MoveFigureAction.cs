/*
 * Moves a set of movable points by a fixed offset as an undoable action. Each execute or undo
 * moves the points, collects every figure reachable from the moved figures' dependency roots into
 * toRecalSet, recalculates and redraws those figures, and then raises the drawing's
 * coordinates-changed event. Successive moves of the same point collection merge into one undo
 * step with a summed offset.
 */
using DynamicGeometry;
using GuiLabs.Undo;
using IntersectionEditor.Graphic.Figures;
using System.Collections.Generic;
using System.Windows;

namespace IntersectionEditor.Graphic.Actions
{
    public class MoveFigureAction : GeometryAction
    {

        /// <summary>
        /// Rebuilt on every execute and undo. A merge reuses whatever the last execute left in it.
        /// </summary>
        private HashSet<IFigure> toRecalSet;

        public IEnumerable<IMovable> Points { get; set; }
        public Point Offset { get; set; }

        public MoveFigureAction(Drawing drawing, IEnumerable<IMovable> points, Point offset) : base(drawing)
        {
            this.Points = points;
            this.Offset = offset;

            this.toRecalSet = new HashSet<IFigure>();
        }


        protected override void ExecuteCore()
        {
            DynamicGeometry.IFigureExtensions.Move(this.Points, this.Offset);

            FindFiguresToRecal(this.Points, this.toRecalSet);
            Recalculate(this.Drawing, this.toRecalSet);
        }

        public static void Recalculate(Drawing drawing, IEnumerable<IFigure> toRecalculate)
        {
            if (toRecalculate != null)
            {
                foreach (IFigure figure in toRecalculate)
                {
                    DynamicGeometry.IFigureExtensions.RecalculateAndUpdateVisual(figure);
                }

                if (drawing != null)
                {
                    drawing.RaiseFigureCoordinatesChanged(
                        new Drawing.FigureCoordinatesChangedEventArgs(toRecalculate));
                }
            }
        }

        protected override void UnExecuteCore()
        {
            // Offset holds the total of all merged moves, so one undo reverses the whole drag. For
            // example, offsets (3,0) and (2,1) merge to (5,1), and undo moves by (-5,-1).
            DynamicGeometry.IFigureExtensions.Move(Points, PointExtensions.Minus(Offset));

            FindFiguresToRecal(Points, toRecalSet);
            Recalculate(Drawing, toRecalSet);
        }

        public override bool TryToMerge(IAction followingAction)
        {
            // Merges only when the follow-up targets the very same Points reference, not merely
            // equal points. The follow-up's move is applied here immediately.
            if (followingAction is MoveFigureAction move && move.Points == this.Points)
            {
                DynamicGeometry.IFigureExtensions.Move(move.Points, move.Offset);
                this.Offset = this.Offset.Plus(move.Offset);

                Recalculate(this.Drawing, toRecalSet);

                return true;
            }

            return false;
        }


        /// <summary>
        /// For each moved point that is a figure other than a TextFigure, climbs the dependency
        /// graph to its roots and then takes all descendants of those roots, so every figure
        /// downstream of the same roots is refreshed too. Gathering into a set keeps a figure
        /// shared by several points to one entry.
        /// </summary>
        private void FindFiguresToRecal(IEnumerable<IMovable> toMoveList, HashSet<IFigure> toRecalSet)
        {
            IEnumerable<IFigure> roots = null;
            if (toMoveList == null || toRecalSet == null)
            {
                return;
            }
            toRecalSet.Clear();
            foreach (IMovable point in toMoveList)
            {
                IFigure p = point as IFigure;
                if (p == null || p is TextFigure)
                {
                    continue;
                }
                roots = DynamicGeometry.DependencyAlgorithms.FindRoots<IFigure>(
                    (IFigure f) => f.Dependents, p);
                if (roots == null)
                {
                    continue;
                }
                List<IFigure> result = DynamicGeometry.DependencyAlgorithms.FindDescendants<IFigure>((IFigure f) => f.Dependents, roots);
                result.Reverse();
                toRecalSet.AddRange(result);
            }
        }

    }
}

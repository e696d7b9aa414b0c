// Stand-in for DynamicGeometry: the undoable drawing actions (Actions, GeometryAction), written from this repository's callers.
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using GuiLabs.Undo;

namespace DynamicGeometry
{
    /// <summary>
    /// Records drawing changes on the drawing's <see cref="ActionManager"/>, which runs them and
    /// keeps them for undo (or only runs them while it executes without recording).
    /// </summary>
    public static class Actions
    {
        public static void Add(Drawing drawing, IFigure figure)
        {
            drawing.ActionManager.RecordAction(new AddFigureAction(drawing, figure));
        }

        /// <summary>
        /// Removes the figure from its drawing.
        /// </summary>
        public static void Remove(IFigure figure)
        {
            figure.Drawing.ActionManager.RecordAction(new RemoveFigureAction(figure.Drawing, figure));
        }

        /// <summary>
        /// Moves the items by the logical offset.
        /// </summary>
        public static void Move(Drawing drawing, IEnumerable<IMovable> items, Point offset)
        {
            Move(drawing, items, offset, null);
        }

        /// <summary>
        /// Moves the items by the logical offset, then recalculates and redraws the given figures.
        /// </summary>
        public static void Move(Drawing drawing, IEnumerable<IMovable> items, Point offset, IEnumerable<IFigure> toRecalculate)
        {
            drawing.ActionManager.RecordAction(new MoveAction(drawing, items, offset, toRecalculate));
        }

        private sealed class AddFigureAction : GeometryAction
        {
            private readonly IFigure figure;

            public AddFigureAction(Drawing drawing, IFigure figure) : base(drawing)
            {
                this.figure = figure;
            }

            protected override void ExecuteCore()
            {
                Drawing.Figures.Add(figure);
            }

            protected override void UnExecuteCore()
            {
                Drawing.Figures.Remove(figure);
            }
        }

        private sealed class RemoveFigureAction : GeometryAction
        {
            private readonly IFigure figure;

            public RemoveFigureAction(Drawing drawing, IFigure figure) : base(drawing)
            {
                this.figure = figure;
            }

            protected override void ExecuteCore()
            {
                Drawing.Figures.Remove(figure);
            }

            protected override void UnExecuteCore()
            {
                Drawing.Figures.Add(figure);
            }
        }

        private sealed class MoveAction : GeometryAction
        {
            private readonly List<IMovable> items;
            private readonly Point offset;
            private readonly List<IFigure> toRecalculate;

            public MoveAction(Drawing drawing, IEnumerable<IMovable> items, Point offset, IEnumerable<IFigure> toRecalculate) : base(drawing)
            {
                this.items = items.ToList();
                this.offset = offset;
                this.toRecalculate = toRecalculate == null ? new List<IFigure>() : toRecalculate.ToList();
            }

            protected override void ExecuteCore()
            {
                MoveBy(offset);
            }

            protected override void UnExecuteCore()
            {
                MoveBy(offset.Minus());
            }

            private void MoveBy(Point step)
            {
                IFigureExtensions.Move(items, step);
                foreach (IFigure figure in toRecalculate)
                {
                    figure.RecalculateAndUpdateVisual();
                }
            }
        }
    }

    /// <summary>
    /// An undoable change of a drawing.
    /// </summary>
    public abstract class GeometryAction : IAction
    {
        protected GeometryAction(Drawing drawing)
        {
            Drawing = drawing;
        }

        public Drawing Drawing { get; private set; }

        public bool AllowToMergeWithPrevious { get; set; }

        public void Execute()
        {
            ExecuteCore();
        }

        public void UnExecute()
        {
            UnExecuteCore();
        }

        public bool CanExecute()
        {
            return true;
        }

        public bool CanUnExecute()
        {
            return true;
        }

        /// <summary>
        /// Never merges here.
        /// </summary>
        public virtual bool TryToMerge(IAction followingAction)
        {
            return false;
        }

        protected abstract void ExecuteCore();

        protected abstract void UnExecuteCore();
    }
}

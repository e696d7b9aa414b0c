// Stand-in for DynamicGeometry: FigureList, the figures of a drawing, written from this repository's callers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace DynamicGeometry
{
    /// <summary>
    /// The figures of a drawing, each at most once. Adding a figure registers it as a dependent of
    /// its dependencies, shows it and calculates it; removing it undoes the registration and takes
    /// its visual away (the figure keeps its Drawing).
    /// </summary>
    public class FigureList : IEnumerable<IFigure>
    {
        private readonly Drawing drawing;
        private readonly List<IFigure> figures = new List<IFigure>();

        internal FigureList(Drawing drawing)
        {
            this.drawing = drawing;
        }

        public bool Contains(IFigure figure)
        {
            return figures.Contains(figure);
        }

        /// <summary>
        /// Adds the figure unless it is null or already there.
        /// </summary>
        public void Add(IFigure figure)
        {
            if (figure == null || figures.Contains(figure))
            {
                return;
            }
            figures.Add(figure);
            figure.Drawing = drawing;
            foreach (IFigure dependency in figure.Dependencies)
            {
                if (!dependency.Dependents.Contains(figure))
                {
                    dependency.Dependents.Add(figure);
                }
            }
            figure.OnAddingToDrawing(drawing);
            figure.Recalculate();
            figure.UpdateVisual();
        }

        public void AddRange(IEnumerable<IFigure> newFigures)
        {
            foreach (IFigure figure in newFigures.ToList())
            {
                Add(figure);
            }
        }

        /// <summary>
        /// Removes the figure; null or a figure not in the list is ignored.
        /// </summary>
        public void Remove(IFigure figure)
        {
            if (figure == null || !figures.Contains(figure))
            {
                return;
            }
            figure.OnRemovingFromDrawing(drawing);
            foreach (IFigure dependency in figure.Dependencies)
            {
                dependency.Dependents.Remove(figure);
            }
            figures.Remove(figure);
        }

        public void Remove(IEnumerable<IFigure> oldFigures)
        {
            if (oldFigures == null)
            {
                return;
            }
            foreach (IFigure figure in oldFigures.ToList())
            {
                Remove(figure);
            }
        }

        /// <summary>
        /// The topmost figure (highest ZIndex, then the one added last) that is visible, hit-test
        /// visible and enabled and is hit at the logical point; for a composite figure the hit
        /// child. Null if there is none.
        /// </summary>
        public IFigure HitTest(Point point)
        {
            return HitTest(point, typeof(IFigure));
        }

        /// <summary>
        /// Like <see cref="HitTest(Point)"/>, but only hits of type T count.
        /// </summary>
        public T HitTest<T>(Point point) where T : class
        {
            return HitTest(point, typeof(T)) as T;
        }

        /// <summary>
        /// Turns hit testing back on for every figure that was disabled.
        /// </summary>
        public void EnableAll()
        {
            foreach (IFigure figure in figures)
            {
                figure.Enabled = true;
            }
        }

        public void ClearSelection()
        {
            foreach (IFigure figure in figures.Where(f => f.Selected).ToList())
            {
                figure.Selected = false;
            }
        }

        public IEnumerator<IFigure> GetEnumerator()
        {
            return figures.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        internal IFigure HitTest(Point point, Type type)
        {
            var candidates = figures
                .Select((figure, index) => new { figure, index })
                .OrderByDescending(c => c.figure.ZIndex)
                .ThenByDescending(c => c.index)
                .Select(c => c.figure);
            foreach (IFigure figure in candidates)
            {
                if (figure.Visible && figure.IsHitTestVisible && figure.Enabled)
                {
                    IFigure hit = figure.HitTest(point);
                    if (hit != null && type.IsInstanceOfType(hit))
                    {
                        return hit;
                    }
                }
            }
            return null;
        }
    }
}

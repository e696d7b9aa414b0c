// Stand-in for DynamicGeometry: the figure interfaces, written from this repository's callers.
using System.Collections.Generic;
using System.Windows;

namespace DynamicGeometry
{
    /// <summary>
    /// A figure of a drawing. Coordinates are logical (drawing units, y pointing up); the figure
    /// depends on the figures in <see cref="Dependencies"/> and the figures that depend on it are
    /// listed in <see cref="Dependents"/> while they are in a drawing.
    /// </summary>
    public interface IFigure
    {
        Drawing Drawing { get; set; }

        /// <summary>
        /// The figures this one is computed from; setting it copies the given list.
        /// </summary>
        IList<IFigure> Dependencies { get; set; }

        IList<IFigure> Dependents { get; }

        IFigureStyle Style { get; set; }

        bool Selected { get; set; }

        bool Visible { get; set; }

        bool IsHitTestVisible { get; set; }

        /// <summary>
        /// A disabled figure is skipped by hit tests until <see cref="FigureList.EnableAll"/>.
        /// </summary>
        bool Enabled { get; set; }

        int ZIndex { get; set; }

        /// <summary>
        /// Computes the figure's own logical state from its dependencies.
        /// </summary>
        void Recalculate();

        /// <summary>
        /// Brings the figure's visual, if it has one, in line with its logical state.
        /// </summary>
        void UpdateVisual();

        /// <summary>
        /// The figure (or the part of it) under the logical point, or null.
        /// </summary>
        IFigure HitTest(Point point);

        void OnAddingToDrawing(Drawing drawing);

        void OnRemovingFromDrawing(Drawing drawing);
    }

    /// <summary>
    /// A figure with one logical position.
    /// </summary>
    public interface IPoint : IFigure
    {
        Point Coordinates { get; }
    }

    /// <summary>
    /// Something that can be moved to a logical position: a free point, a label, a rectangle, or the
    /// coordinate system itself.
    /// </summary>
    public interface IMovable
    {
        Point Coordinates { get; }

        void MoveTo(Point position);
    }
}

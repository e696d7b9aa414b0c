// Stand-in for DynamicGeometry: CompositeFigure, a figure made of child figures, written from this repository's callers.
using System.Collections.Generic;
using System.Windows;

namespace DynamicGeometry
{
    /// <summary>
    /// A figure whose parts are the figures in <see cref="Children"/>. The children are shown,
    /// hidden, hit-tested and redrawn with it; they are not in the drawing's figure list, but other
    /// figures may depend on them.
    /// </summary>
    public class CompositeFigure : FigureBase
    {
        public List<IFigure> Children { get; } = new List<IFigure>();

        public override bool Visible
        {
            get
            {
                return base.Visible;
            }
            set
            {
                base.Visible = value;
                foreach (IFigure child in Children)
                {
                    child.Visible = value;
                }
            }
        }

        public override bool IsHitTestVisible
        {
            get
            {
                return base.IsHitTestVisible;
            }
            set
            {
                base.IsHitTestVisible = value;
                foreach (IFigure child in Children)
                {
                    child.IsHitTestVisible = value;
                }
            }
        }

        /// <summary>
        /// Recalculates the children, then every figure that depends on a child.
        /// </summary>
        public override void Recalculate()
        {
            foreach (IFigure child in Children)
            {
                child.Recalculate();
            }
            foreach (IFigure child in Children)
            {
                child.RecalculateAllDependents();
            }
        }

        public override void UpdateVisual()
        {
            foreach (IFigure child in Children)
            {
                child.UpdateVisual();
            }
        }

        /// <summary>
        /// The child under the point.
        /// </summary>
        public override IFigure HitTest(Point point)
        {
            for (int i = Children.Count - 1; i >= 0; i--)
            {
                IFigure child = Children[i];
                if (child.Visible && child.IsHitTestVisible && child.Enabled)
                {
                    IFigure hit = child.HitTest(point);
                    if (hit != null)
                    {
                        return hit;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// The children join the drawing with this figure's visibility and z-order.
        /// </summary>
        public override void OnAddingToDrawing(Drawing drawing)
        {
            base.OnAddingToDrawing(drawing);
            foreach (IFigure child in Children)
            {
                child.Drawing = drawing;
                child.Visible = Visible;
                child.IsHitTestVisible = IsHitTestVisible;
                child.ZIndex = ZIndex;
                child.OnAddingToDrawing(drawing);
            }
        }

        public override void OnRemovingFromDrawing(Drawing drawing)
        {
            foreach (IFigure child in Children)
            {
                child.OnRemovingFromDrawing(drawing);
            }
            base.OnRemovingFromDrawing(drawing);
        }
    }
}

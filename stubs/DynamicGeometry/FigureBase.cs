// Stand-in for DynamicGeometry: FigureBase, the common part of all figures, written from this repository's callers.
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace DynamicGeometry
{
    /// <summary>
    /// Holds a figure's dependencies, style, selection and visibility. The WPF element that shows
    /// the figure (its visual) is made only when the figure goes on a canvas or its shape is asked
    /// for; every member that touches it runs only then, so figures without a canvas need no WPF.
    /// </summary>
    public abstract class FigureBase : IFigure
    {
        private List<IFigure> dependencies = new List<IFigure>();
        private List<IFigure> dependents = new List<IFigure>();
        private IFigureStyle style;
        private bool selected;
        private bool visible = true;
        private bool isHitTestVisible = true;
        private int zIndex;
        private object visual;

        public Drawing Drawing { get; set; }

        public IList<IFigure> Dependencies
        {
            get { return dependencies; }
            set { dependencies = value == null ? new List<IFigure>() : new List<IFigure>(value); }
        }

        public IList<IFigure> Dependents
        {
            get { return dependents; }
        }

        /// <summary>
        /// Setting a style restyles the visual at once.
        /// </summary>
        public virtual IFigureStyle Style
        {
            get
            {
                return style;
            }
            set
            {
                style = value;
                if (visual != null)
                {
                    ApplyStyle();
                }
            }
        }

        /// <summary>
        /// A selected figure is drawn with a highlighted outline.
        /// </summary>
        public virtual bool Selected
        {
            get
            {
                return selected;
            }
            set
            {
                selected = value;
                if (visual != null)
                {
                    ShowSelection();
                }
            }
        }

        public virtual bool Visible
        {
            get
            {
                return visible;
            }
            set
            {
                visible = value;
                if (visual != null)
                {
                    ShowVisibility();
                }
            }
        }

        public virtual bool IsHitTestVisible
        {
            get
            {
                return isHitTestVisible;
            }
            set
            {
                isHitTestVisible = value;
                if (visual != null)
                {
                    ShowHitTestVisibility();
                }
            }
        }

        public bool Enabled { get; set; } = true;

        public int ZIndex
        {
            get
            {
                return zIndex;
            }
            set
            {
                zIndex = value;
                if (visual != null)
                {
                    ShowZIndex();
                }
            }
        }

        /// <summary>
        /// The figure's visual as a WPF shape (made on first use); null for figures drawn by other
        /// elements or by their parts.
        /// </summary>
        public Shape Shape
        {
            get { return GetOrCreateVisual() as Shape; }
        }

        protected Shape shape
        {
            get { return GetOrCreateVisual() as Shape; }
        }

        internal object Visual
        {
            get { return visual; }
        }

        public virtual void Recalculate()
        {
        }

        public virtual void UpdateVisual()
        {
            if (visual != null)
            {
                UpdateVisualCore();
            }
        }

        public virtual IFigure HitTest(Point point)
        {
            return null;
        }

        /// <summary>
        /// Puts the visual on the drawing's canvas, if the drawing has one.
        /// </summary>
        public virtual void OnAddingToDrawing(Drawing drawing)
        {
            if (drawing != null && drawing.HasCanvas && GetOrCreateVisual() != null)
            {
                ApplyStyle();
                ShowVisibility();
                ShowHitTestVisibility();
                ShowZIndex();
                ShowSelection();
                drawing.AddVisual(visual);
            }
        }

        public virtual void OnRemovingFromDrawing(Drawing drawing)
        {
            if (drawing != null && visual != null)
            {
                drawing.RemoveVisual(visual);
            }
        }

        /// <summary>
        /// A copy with the same logical state, dependencies and style that is in no drawing and has
        /// no dependents; figures built on a WPF shape share that shape with the copy.
        /// </summary>
        public virtual object Clone()
        {
            var copy = (FigureBase)MemberwiseClone();
            copy.dependencies = new List<IFigure>(dependencies);
            copy.dependents = new List<IFigure>();
            copy.visual = null;
            copy.Drawing = null;
            return copy;
        }

        public Point ToPhysical(Point point)
        {
            return Drawing.CoordinateSystem.ToPhysical(point);
        }

        public double ToPhysical(double length)
        {
            return Drawing.CoordinateSystem.ToPhysical(length);
        }

        public double ToLogical(double length)
        {
            return Drawing.CoordinateSystem.ToLogical(length);
        }

        /// <summary>
        /// Makes the WPF element that shows this figure; null if the figure has none of its own.
        /// </summary>
        protected virtual object CreateVisual()
        {
            return null;
        }

        /// <summary>
        /// The style used while <see cref="Style"/> is null.
        /// </summary>
        protected virtual IFigureStyle CreateDefaultStyle()
        {
            return null;
        }

        /// <summary>
        /// Places the visual; runs only when there is one.
        /// </summary>
        protected virtual void UpdateVisualCore()
        {
        }

        internal object GetOrCreateVisual()
        {
            if (visual == null)
            {
                visual = CreateVisual();
            }
            return visual;
        }

        private void ApplyStyle()
        {
            var element = visual as FrameworkElement;
            var figureStyle = (style ?? CreateDefaultStyle()) as FigureStyle;
            if (element != null && figureStyle != null)
            {
                element.Style = figureStyle.CreateWpfStyle(this);
                ShowSelection();
            }
        }

        private void ShowSelection()
        {
            var outline = visual as Shape;
            if (outline == null)
            {
                return;
            }
            outline.ClearValue(Shape.StrokeProperty);
            outline.ClearValue(Shape.StrokeThicknessProperty);
            if (selected)
            {
                outline.Stroke = Brushes.Orange;
                outline.StrokeThickness = System.Math.Max(outline.StrokeThickness, 1) + 2;
            }
        }

        private void ShowVisibility()
        {
            ((UIElement)visual).Visibility = visible ? Visibility.Visible : Visibility.Hidden;
        }

        private void ShowHitTestVisibility()
        {
            ((UIElement)visual).IsHitTestVisible = isHitTestVisible;
        }

        private void ShowZIndex()
        {
            Panel.SetZIndex((UIElement)visual, zIndex);
        }
    }
}

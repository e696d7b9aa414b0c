/*
 * An image figure for the reference point, tagged as a ReferencePoint topology object and drawn at
 * its own Z order. On every redraw its on-screen size is fixed at 54 by 108 and its logical size
 * is derived from that. Hovering fills its tooltip from the attached TopoGraphic's data context.
 * AddToDrawing and RemoveFromDrawing handle this single figure only, and SetVisible redraws after
 * changing visibility.
 */
using DynamicGeometry;
using J2735.Models;
using System.Collections.Generic;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using IntersectionEditor.Constants;

namespace IntersectionEditor.Graphic.Figures
{
    public class RefPointFigure : ImageFigure, ITopologyFigure
    {
        public ITopoObjectGraphic TopoGraphic { get; set; }
        public ObjectType ObjectType { get; private set; }
        public RefPointFigure(BitmapImage bitmapImage, bool drawResizePoint) : base(bitmapImage, drawResizePoint)
        {
            ObjectType = ObjectType.ReferencePoint;
            ZIndex = IntersectionEditorConstants.REF_POINT_FIGURE_ZINDEX;
            // The hover handler is attached only if the shape already exists when the constructor
            // runs.
            if (Shape != null)
            {
                Shape.MouseEnter += OnMouseEnter;
            }
        }
        private void OnMouseEnter(object sender, MouseEventArgs e)
        {
            if (Shape != null && TopoGraphic != null && TopoGraphic.DataContext != null)
            {
                Shape.ToolTip = TopoGraphic.DataContext.Tooltip;
            }
        }
        public override void UpdateVisual()
        {
            // The physical size is fixed and the logical Width and Height are derived from it, so
            // the icon keeps the same screen size whatever scale ToLogical applies.
            shape.Width = 54;
            shape.Height = 108;
            Width = ToLogical(shape.Width);
            Height = ToLogical(shape.Height);
            base.UpdateVisual();
        }

        public void AddToDrawing()
        {
            // Guards against adding the figure to the drawing twice.
            if (Drawing.Figures.Contains(this))
            {
                return;
            }
            Drawing.Figures.Add(this);
        }

        public void RemoveFromDrawing()
        {
            Drawing.Figures.Remove(this);
        }

        public override void SetVisible(bool bIsVisible)
        {
            base.SetVisible(bIsVisible);
            // Redraws so that the fixed size and the logical dimensions are reapplied after the
            // visibility change.
            UpdateVisual();
        }

    }
}

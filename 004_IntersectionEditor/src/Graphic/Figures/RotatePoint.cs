/*
 * A rotate handle that starts hidden and ignored by hit tests; redrawing only centers its shape on
 * its coordinates.
 */
using DynamicGeometry;

namespace IntersectionEditor.Graphic.Figures
{
    public class RotatePoint : ControlPoint
    {
        public RotatePoint() : base()
        {
            Visible = false;
            IsHitTestVisible = false;
        }
        public override void UpdateVisual()
        {
            shape.CenterAt(this.ToPhysical(Coordinates));
        }
    }
}

/*
 * MidPoint drawn at the lane point layer whose shape stays centred on its logical coordinates even
 * while the point is hidden.
 */
using DynamicGeometry;
using IntersectionEditor.Graphic.Styles;
using System.Windows;
using IntersectionEditor.Constants;

namespace IntersectionEditor.Graphic.Figures
{
    public class MiddlePoint : MidPoint
    {
        public MiddlePoint()
        {
            this.ZIndex = IntersectionEditorConstants.LANE_POINT_ZINDEX;
        }

        public override void UpdateVisual()
        {
            base.UpdateVisual();
            // The base update runs first; when the point is invisible, the shape is then
            // re-centred on its logical coordinates.
            if (this.Visible == false)
            {
                this.shape.CenterAt(this.ToPhysical(this.Coordinates));
            }
        }
    }
}

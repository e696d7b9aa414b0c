/*
 * Lane border point drawn at the lane point z-index; UpdateVisual only centers its shape on the
 * physical position of its coordinates and skips the base update.
 */
using System.Windows;
using DynamicGeometry;
using IntersectionEditor.Constants;

namespace IntersectionEditor.Graphic.Figures
{
    public class LaneBorderPoint : DynamicGeometry.FreePoint
    {
        public LaneBorderPoint()
        {
            ZIndex = IntersectionEditorConstants.LANE_POINT_ZINDEX;
        }
        public override void UpdateVisual()
        {
            shape.CenterAt(ToPhysical(Coordinates));
        }
    }
}

/*
 * A polygon figure whose only added behaviour is taking the lane-border Z order when it is
 * constructed.
 */
using DynamicGeometry;
using IntersectionEditor.Constants;

namespace IntersectionEditor.Graphic.Figures
{
    public class LaneBorderFigure : PolygonBase
    {
        public LaneBorderFigure() : base()
        {
            ZIndex = IntersectionEditorConstants.LANE_BORDER_ZINDEX;
        }
    }
}

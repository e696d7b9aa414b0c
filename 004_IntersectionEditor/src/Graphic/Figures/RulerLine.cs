/*
 * Polyline for a ruler that ignores hit tests and holds the label showing its measured distance.
 */
using DynamicGeometry;

namespace IntersectionEditor.Graphic.Figures
{
    public class RulerLine : Polyline
    {
        public RulerLine()
        {
            this.IsHitTestVisible = false;
        }

        public RulerText MeasuredDistanceText { get; set; }
    }
}

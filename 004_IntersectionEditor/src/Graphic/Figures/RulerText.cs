/*
 * Label for ruler text that ignores hit tests.
 */
using DynamicGeometry;

namespace IntersectionEditor.Graphic.Figures
{
    public class RulerText : Label
    {
        public RulerText()
        {
            this.IsHitTestVisible = false;

        }
    }
}

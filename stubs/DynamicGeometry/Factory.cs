// Stand-in for DynamicGeometry: Factory, the makers of plain figures, written from this repository's callers.
using System.Windows;
using System.Windows.Controls;

namespace DynamicGeometry
{
    /// <summary>
    /// Makes figures and the elements that show them; nothing is added to a drawing here.
    /// </summary>
    public class Factory
    {
        /// <summary>
        /// A free point of the drawing at the logical position, without a style.
        /// </summary>
        public static FreePoint CreateFreePoint(Drawing drawing, Point coordinates)
        {
            return new FreePoint { Drawing = drawing, Coordinates = coordinates };
        }

        /// <summary>
        /// The element that shows a label's text.
        /// </summary>
        public static TextBlock CreateLabelShape()
        {
            return new TextBlock();
        }
    }
}

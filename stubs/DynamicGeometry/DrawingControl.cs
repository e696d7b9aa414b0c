// Stand-in for DynamicGeometry: DrawingControl, the canvas a drawing is shown on, written from this repository's callers.
using System.Windows.Controls;
using System.Windows.Media;

namespace DynamicGeometry
{
    /// <summary>
    /// The canvas of a drawing. It is transparent but takes mouse input everywhere, can take the
    /// keyboard focus and clips figures to its bounds.
    /// </summary>
    public class DrawingControl : Canvas
    {
        public DrawingControl()
        {
            Background = Brushes.Transparent;
            Focusable = true;
            ClipToBounds = true;
        }

        /// <summary>
        /// The drawing shown on this canvas.
        /// </summary>
        public Drawing Drawing { get; set; }
    }
}

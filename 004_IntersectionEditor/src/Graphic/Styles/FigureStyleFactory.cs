/*
 * Static builders for the point, line, shape and text styles used by figures; each call returns a
 * new style object.
 */
using DynamicGeometry;
using System.Windows.Media;

namespace IntersectionEditor.Graphic.Styles
{
    public class FigureStyleFactory
    {
        /// <summary>
        /// The color becomes a solid brush used as the point fill.
        /// </summary>
        public static PointStyle CreatePointStyle(Color color, double size)
        {
            return new PointStyle()
            {
                Fill = new SolidColorBrush(color),
                Size = size,
            };
        }
        public static LineStyle CreateLineStyle(Color color, double strokeWidth)
        {
            return new LineStyle()
            {
                Color = color,
                StrokeWidth = strokeWidth,
            };
        }
        /// <summary>
        /// The fill brush is stored as passed, and the color goes to Color.
        /// </summary>
        public static ShapeStyle CreateShapeStyle(Color color, Brush fill)
        {
            return new ShapeStyle()
            {
                Color = color,
                Fill = fill,
            };
        }
        /// <summary>
        /// Returns the Map2xTextStyle subtype, always bold; for example, lane ID text is white on
        /// black at size 22.
        /// </summary>
        public static TextStyle CreateTextStyle(Color fgcolor, Color bgcolor, double fontsize)
        {
            return new Map2xTextStyle()
            {
                FgColor = fgcolor,
                BgColor = bgcolor,
                FontSize = fontsize,
                Bold = true,
            };
        }
    }
}

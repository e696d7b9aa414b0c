/*
 * A rectangular figure drawn as a WPF Rectangle whose stroke and fill can be changed once the
 * shape exists. Before the shape exists, the brush setters throw IncompleteInitializationException
 * and the getters return null. CreateShape relies on that null to fall back to a black stroke and
 * a white fill. CreateShape also attaches the figure's rotate transform to the rectangle, creating
 * the transform if none exists yet.
 */
using IntersectionEditor.Exceptions;
using System.Windows.Media;
using System.Windows.Shapes;

namespace IntersectionEditor.Graphic.Figures
{
    public class RectangleFigure : RectangularFigure<Rectangle>
    {
        protected static readonly Brush DEFAULT_STROKE_BRUSH = new SolidColorBrush(Colors.Black);
        protected static readonly Brush DEFAULT_FILL_BRUSH = new SolidColorBrush(Colors.White);
        public Brush StrokeBrush
        {
            get { return shape != null ? shape.Stroke : null; }
            set
            {
                if (shape == null)
                    throw new IncompleteInitializationException("Shape has not been initialized");
                else
                    shape.Stroke = value;
            }
        }
        public Brush FillBrush
        {
            get { return shape != null ? shape.Fill : null; }
            set
            {
                if (shape == null)
                    throw new IncompleteInitializationException("Shape has not been initialized");
                else
                    shape.Fill = value;
            }
        }
        /// <summary>
        /// Builds the visual; the brush getters return null until the shape is assigned, so the
        /// defaults apply on first creation.
        /// </summary>
        protected override Rectangle CreateShape()
        {
            Rectangle rectangle = new Rectangle();
            rectangle.Stroke = StrokeBrush != null ? StrokeBrush : DEFAULT_STROKE_BRUSH;
            rectangle.Fill = FillBrush != null ? FillBrush : DEFAULT_FILL_BRUSH;
            // Reuses an existing transform so its angle is kept; otherwise it creates one here so
            // that Rotation has something to set.
            if (rotateTransform == null)
                rotateTransform = new RotateTransform();
            rectangle.RenderTransform = rotateTransform;
            return rectangle;
        }
    }
}

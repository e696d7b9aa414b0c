// Stand-in for DynamicGeometry: the point figures (PointBase, FreePoint, MidPoint), written from this repository's callers.
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;

namespace DynamicGeometry
{
    /// <summary>
    /// A figure at one logical position, drawn as a dot centred on it.
    /// </summary>
    public abstract class PointBase : FigureBase, IPoint
    {
        /// <summary>
        /// Diameter in pixels of a dot without a point style.
        /// </summary>
        internal const double DefaultSize = 7;

        private Point coordinates;

        public Point Coordinates
        {
            get { return coordinates; }
            set { coordinates = value; }
        }

        public virtual double X
        {
            get { return coordinates.X; }
            set { coordinates.X = value; }
        }

        public virtual double Y
        {
            get { return coordinates.Y; }
            set { coordinates.Y = value; }
        }

        public Point Center
        {
            get { return coordinates; }
        }

        /// <summary>
        /// Only sets the position; nothing is redrawn or recalculated.
        /// </summary>
        public virtual void MoveToCore(Point newLocation)
        {
            Coordinates = newLocation;
        }

        /// <summary>
        /// Moves the point, redraws it and recalculates and redraws every figure that depends on
        /// it, directly or through others.
        /// </summary>
        public virtual void MoveTo(Point newLocation)
        {
            MoveToCore(newLocation);
            UpdateVisual();
            this.RecalculateAllDependents();
        }

        /// <summary>
        /// Moves the point and redraws only the point, in the given drawing's coordinates (the
        /// point takes that drawing if it has none); its dependents are left to the caller.
        /// </summary>
        public void MoveTo(Point newLocation, Drawing drawing)
        {
            if (Drawing == null)
            {
                Drawing = drawing;
            }
            MoveToCore(newLocation);
            UpdateVisual();
        }

        /// <summary>
        /// Hit within the drawn dot's radius (or half the default size without a visual).
        /// </summary>
        public override IFigure HitTest(Point point)
        {
            double radius = Visual != null ? VisualRadius() : DefaultSize / 2;
            return (point - coordinates).Length <= ToLogical(radius) ? this : null;
        }

        protected override object CreateVisual()
        {
            return new Ellipse();
        }

        protected override IFigureStyle CreateDefaultStyle()
        {
            return new PointStyle { Fill = Brushes.Black, Size = DefaultSize };
        }

        /// <summary>
        /// A visible point is centred on its position; a hidden one is left where it is.
        /// </summary>
        protected override void UpdateVisualCore()
        {
            if (Visible)
            {
                ((FrameworkElement)Visual).CenterAt(ToPhysical(coordinates));
            }
        }

        private double VisualRadius()
        {
            var element = (FrameworkElement)Visual;
            double size = element.ActualWidth > 0 ? element.ActualWidth : element.Width;
            return double.IsNaN(size) ? DefaultSize / 2 : size / 2;
        }
    }

    /// <summary>
    /// A point placed by the user that can be moved freely.
    /// </summary>
    public class FreePoint : PointBase, IMovable
    {
    }

    /// <summary>
    /// The point halfway between its first two dependencies.
    /// </summary>
    public class MidPoint : PointBase
    {
        public override void Recalculate()
        {
            Point first = this.Point(0);
            Point second = this.Point(1);
            Coordinates = new Point((first.X + second.X) / 2, (first.Y + second.Y) / 2);
        }
    }
}

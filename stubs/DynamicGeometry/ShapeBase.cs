// Stand-in for DynamicGeometry: figures built on a WPF element (ShapeBase, CoordinatesShapeBase, LabelBase, Label), written from this repository's callers.
using System.Windows;
using System.Windows.Controls;

namespace DynamicGeometry
{
    /// <summary>
    /// A figure shown by a WPF element of type T, which <see cref="CreateShape"/> makes when the
    /// figure is constructed.
    /// </summary>
    public abstract class ShapeBase<T> : FigureBase where T : FrameworkElement
    {
        protected T shape;

        protected ShapeBase()
        {
            shape = CreateShape();
            GetOrCreateVisual();
        }

        public new T Shape
        {
            get { return shape; }
        }

        /// <summary>
        /// Only sets the position; nothing is redrawn or recalculated.
        /// </summary>
        public abstract void MoveToCore(Point newLocation);

        /// <summary>
        /// Moves the figure, redraws it and recalculates and redraws its dependents.
        /// </summary>
        public virtual void MoveTo(Point newLocation)
        {
            MoveToCore(newLocation);
            UpdateVisual();
            this.RecalculateAllDependents();
        }

        protected abstract T CreateShape();

        protected override object CreateVisual()
        {
            return shape;
        }
    }

    /// <summary>
    /// A shape figure placed at one logical position, its centre.
    /// </summary>
    public abstract class CoordinatesShapeBase<T> : ShapeBase<T>, IMovable where T : FrameworkElement
    {
        public Point Coordinates { get; set; }

        public override void MoveToCore(Point newLocation)
        {
            Coordinates = newLocation;
        }

        protected override void UpdateVisualCore()
        {
            if (Visible)
            {
                shape.CenterAt(ToPhysical(Coordinates));
            }
        }
    }

    /// <summary>
    /// A text shown centred on its position.
    /// </summary>
    public abstract class LabelBase : CoordinatesShapeBase<FrameworkElement>
    {
        private string text;

        public string Text
        {
            get
            {
                return text;
            }
            set
            {
                text = value;
                ((TextBlock)shape).Text = value;
            }
        }

        /// <summary>
        /// Hit inside the drawn text.
        /// </summary>
        public override IFigure HitTest(Point point)
        {
            shape.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
            Point center = ToPhysical(Coordinates);
            Point physical = ToPhysical(point);
            return System.Math.Abs(physical.X - center.X) <= shape.DesiredSize.Width / 2
                && System.Math.Abs(physical.Y - center.Y) <= shape.DesiredSize.Height / 2 ? this : null;
        }

        protected override FrameworkElement CreateShape()
        {
            return Factory.CreateLabelShape();
        }

        protected override IFigureStyle CreateDefaultStyle()
        {
            return new TextStyle();
        }
    }

    /// <summary>
    /// A free text label.
    /// </summary>
    public class Label : LabelBase
    {
    }
}

// Stand-in for DynamicGeometry: Behavior (a canvas tool) and Dragger, written from this repository's callers.
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace DynamicGeometry
{
    /// <summary>
    /// A tool of the drawing. The drawing gives it its canvas (<see cref="ParentCanvas"/>), whose
    /// mouse, key and focus events then reach the virtual handlers below, and starts and stops it.
    /// </summary>
    public abstract class Behavior
    {
        /// <summary>
        /// The canvas while the behavior is attached; kept untyped so the class loads without WPF.
        /// </summary>
        private object parentCanvas;

        /// <summary>
        /// The behavior a new drawing on a canvas starts with.
        /// </summary>
        public static Behavior Default { get; set; }

        public Drawing Drawing { get; set; }

        /// <summary>
        /// Setting the canvas unhooks the handlers from the old one and hooks them to the new one:
        /// left button down/up → MouseDown/MouseUp, MouseMove, MouseWheel, right button down →
        /// RightMouseDown, KeyDown, KeyUp, GotFocus → OnGotFocus, LostFocus → OnLostFocus.
        /// </summary>
        public virtual Canvas ParentCanvas
        {
            get
            {
                return (Canvas)parentCanvas;
            }
            set
            {
                var oldCanvas = (Canvas)parentCanvas;
                if (oldCanvas != null)
                {
                    oldCanvas.MouseLeftButtonDown -= MouseDown;
                    oldCanvas.MouseMove -= MouseMove;
                    oldCanvas.MouseLeftButtonUp -= MouseUp;
                    oldCanvas.MouseWheel -= MouseWheel;
                    oldCanvas.MouseRightButtonDown -= RightMouseDown;
                    oldCanvas.KeyDown -= KeyDown;
                    oldCanvas.KeyUp -= KeyUp;
                    oldCanvas.GotFocus -= OnGotFocus;
                    oldCanvas.LostFocus -= OnLostFocus;
                }
                parentCanvas = value;
                if (value != null)
                {
                    value.MouseLeftButtonDown += MouseDown;
                    value.MouseMove += MouseMove;
                    value.MouseLeftButtonUp += MouseUp;
                    value.MouseWheel += MouseWheel;
                    value.MouseRightButtonDown += RightMouseDown;
                    value.KeyDown += KeyDown;
                    value.KeyUp += KeyUp;
                    value.GotFocus += OnGotFocus;
                    value.LostFocus += OnLostFocus;
                }
            }
        }

        public virtual string Name
        {
            get { return GetType().Name; }
        }

        /// <summary>
        /// What the user should do next with this tool.
        /// </summary>
        public virtual string HintText
        {
            get { return null; }
        }

        /// <summary>
        /// A small element that stands for the tool, e.g. in a tool bar: its name as text.
        /// </summary>
        public virtual FrameworkElement CreateIcon()
        {
            return new TextBlock { Text = Name };
        }

        /// <summary>
        /// Called when the behavior becomes the drawing's active one.
        /// </summary>
        public virtual void Started()
        {
        }

        /// <summary>
        /// Called when the behavior stops being active, or has to drop what it was doing.
        /// </summary>
        public virtual void Stopping()
        {
        }

        /// <summary>
        /// Drops the current operation, clears the selection and starts afresh.
        /// </summary>
        public void Restart()
        {
            Stopping();
            Drawing?.Figures.ClearSelection();
            Started();
        }

        public virtual void MouseDown(object sender, MouseButtonEventArgs e)
        {
        }

        public virtual void MouseMove(object sender, MouseEventArgs e)
        {
        }

        public virtual void MouseUp(object sender, MouseButtonEventArgs e)
        {
        }

        /// <summary>
        /// Zooms the drawing in (wheel forward) or out around the mouse.
        /// </summary>
        public virtual void MouseWheel(object sender, MouseWheelEventArgs e)
        {
            Point center = e.GetPosition(ParentCanvas);
            if (e.Delta > 0)
            {
                Drawing.CoordinateSystem.ZoomIn(center);
            }
            else if (e.Delta < 0)
            {
                Drawing.CoordinateSystem.ZoomOut(center);
            }
        }

        public virtual void RightMouseDown(object sender, MouseButtonEventArgs e)
        {
        }

        public virtual void KeyDown(object sender, KeyEventArgs e)
        {
        }

        public virtual void KeyUp(object sender, KeyEventArgs e)
        {
        }

        protected virtual void OnGotFocus(object sender, RoutedEventArgs e)
        {
        }

        protected virtual void OnLostFocus(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// The logical point under the mouse. The stand-in draws no grid and snaps to nothing, so
        /// the snapping flags (grid, points, tangents) give the same point either way.
        /// </summary>
        protected Point Coordinates(MouseEventArgs e, bool snapToGrid = true, bool snapToPoint = true, bool snapToTangent = true)
        {
            return Drawing.CoordinateSystem.ToLogical(e.GetPosition(ParentCanvas));
        }

        protected Point ToPhysical(Point logical)
        {
            return Drawing.CoordinateSystem.ToPhysical(logical);
        }

        protected static bool IsCtrlPressed()
        {
            return (Keyboard.Modifiers & ModifierKeys.Control) != 0;
        }
    }

    /// <summary>
    /// A behavior that drags figures; keeps the state of the drag for its subclasses, which do
    /// the moving.
    /// </summary>
    public abstract class Dragger : Behavior
    {
        /// <summary>
        /// What the current drag moves.
        /// </summary>
        protected List<IMovable> moving;

        /// <summary>
        /// The logical mouse position of the previous step.
        /// </summary>
        protected Point oldCoordinates;

        protected Point coordinatesOnMouseDown;

        /// <summary>
        /// Where in the dragged figure it was grabbed.
        /// </summary>
        protected Point offsetFromFigureLeftTopCorner;
    }
}

/*
 * Pans and zooms the drawing from mouse input and reports each step through the event aggregator.
 * A press records the model and pixel positions and, unless the coordinate grid is locked, queues
 * the drawing's coordinate system to be moved. Each later move shifts the coordinate system by the
 * model-space delta and publishes the matching pixel delta as a pan message. The wheel publishes a
 * zoom message carrying the pointer position. Releasing the button, losing focus, the pointer
 * leaving the canvas or stopping the behavior all end the drag by clearing the same state.
 */
using Caliburn.Micro;
using DynamicGeometry;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace IntersectionEditor.Graphic.Behaviors
{
    /// <summary>
    /// Exported as a non-shared part, so each import gets its own instance with its own drag state
    /// and its own event aggregator subscription.
    /// </summary>
    [Export(typeof(PanZoomBehavior))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class PanZoomBehavior : Behavior
    {
        public IEventAggregator EventAggregator { get; set; }
        [ImportingConstructor]
        public PanZoomBehavior(IEventAggregator events)
        {
            EventAggregator = events;
            EventAggregator.Subscribe(this);
        }

        public override string Name
        {
            get { return "Pan"; }
        }

        protected Point offsetFromFigureLeftTopCorner;
        protected Point oldCoordinates;
        protected Point coordinatesOnMouseDown;
        protected bool startedMoving = false;

        protected Point startPosition;
        protected List<IMovable> moving = null;

        private System.Windows.Controls.Canvas mParentCanvas;


        public override System.Windows.Controls.Canvas ParentCanvas
        {
            get
            {
                return mParentCanvas;
            }
            set
            {
                // Handlers are removed from the previous canvas before the field is replaced.
                // Reassigning the canvas, even to the same one, therefore leaves exactly one
                // subscription per event, and setting null only detaches.
                if (mParentCanvas != null)
                {
                    mParentCanvas.MouseWheel -= MouseWheel;
                    mParentCanvas.MouseLeftButtonDown -= MouseDown;
                    mParentCanvas.MouseRightButtonDown -= MouseDown;
                    mParentCanvas.MouseMove -= MouseMove;
                    mParentCanvas.MouseLeftButtonUp -= MouseUp;
                    mParentCanvas.MouseRightButtonUp -= MouseUp;
                    mParentCanvas.KeyDown -= KeyDown;
                    mParentCanvas.KeyUp -= KeyUp;
                    mParentCanvas.LostFocus -= OnLostFocus;
                    mParentCanvas.MouseLeave -= OnLostFocus;
                    mParentCanvas.GotFocus -= OnGotFocus;
                    mParentCanvas.MouseEnter -= OnGotFocus;
                }
                mParentCanvas = value;
                if (mParentCanvas != null)
                {
                    mParentCanvas.MouseWheel += MouseWheel;
                    mParentCanvas.MouseLeftButtonDown += MouseDown;
                    mParentCanvas.MouseRightButtonDown += MouseDown;
                    mParentCanvas.MouseMove += MouseMove;
                    mParentCanvas.MouseLeftButtonUp += MouseUp;
                    mParentCanvas.MouseRightButtonUp += MouseUp;
                    mParentCanvas.KeyDown += KeyDown;
                    mParentCanvas.KeyUp += KeyUp;
                    mParentCanvas.LostFocus += OnLostFocus;
                    // MouseLeave is routed to OnLostFocus and MouseEnter to OnGotFocus, so leaving
                    // the canvas ends a drag just as losing focus does.
                    mParentCanvas.MouseLeave += OnLostFocus;
                    mParentCanvas.GotFocus += OnGotFocus;
                    mParentCanvas.MouseEnter += OnGotFocus;
                }
            }
        }

        public override void MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Model-space press point; the last-tracked point and the press point both start here,
            // so the first move is compared against it.
            offsetFromFigureLeftTopCorner = Coordinates(e, false, false, false);

            oldCoordinates = offsetFromFigureLeftTopCorner;
            coordinatesOnMouseDown = offsetFromFigureLeftTopCorner;

            startedMoving = false;

            moving = new List<IMovable>();
            // The list was just created, so the IsEmpty test always passes and only the grid lock
            // decides. With the grid locked the list stays empty, and later moves neither pan nor
            // publish.
            if (moving.IsEmpty() && !Drawing.CoordinateGrid.Locked)
            {
                moving.Add(Drawing.CoordinateSystem);
            }

            // Pixel position on the canvas, kept apart from the model point because the pan
            // message is expressed in canvas pixels.
            startPosition = e.GetPosition(ParentCanvas);
        }
        public override void MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            Point mouseCoordinates = Coordinates(e);
            Point mouseCoordinates1 = e.GetPosition(ParentCanvas);


            // A move event that lands exactly on the press point counts as no movement, so a plain
            // click neither pans nor publishes.
            if (!startedMoving)
            {
                if (mouseCoordinates == coordinatesOnMouseDown) //mouse was pressed and relesed.
                {
                    return;
                }

                startedMoving = true;

            }

            if (moving != null && !moving.IsEmpty())
            {
                Point offset = mouseCoordinates.Minus(oldCoordinates);

                // The flag is set only around the Move call and cleared straight after, so it
                // covers just this pan step.
                Drawing.ActionManager.ExecuteImmediatelyWithoutRecording = true;

                DynamicGeometry.Actions.Move(Drawing, moving, offset);

                Drawing.ActionManager.ExecuteImmediatelyWithoutRecording = false;

                // This is the pixel delta since the previous move, not since the press, because
                // startPosition is advanced below. Example: previous (100, 50) and now (104, 47)
                // give a message of (4, -3).
                EventAggregator.PublishOnUIThread(new EventMessages.PanEventMessage(mouseCoordinates1.Minus(startPosition)));

            }

            // Both reference points advance on every move, so each offset is incremental.
            oldCoordinates = Coordinates(e);
            startPosition = mouseCoordinates1;


        }

        public override void MouseUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // The arguments are not read, which is why Stopping and OnLostFocus can pass nulls. A
            // null list keeps further moves from panning until the next press.
            startedMoving = false;
            moving = null;
        }
        public override void MouseWheel(object sender, MouseWheelEventArgs e)
        {
            base.MouseWheel(sender, e);

            var mouseCoordinates = e.GetPosition(ParentCanvas);

            // The message carries the pointer's canvas position and the reciprocal of the current
            // unit length; a unit length of 20 gives 0.05.
            EventAggregator.PublishOnUIThread(new EventMessages.ZoomEventMessage(mouseCoordinates, 1 / Drawing.CoordinateSystem.UnitLength));
        }

        /// <summary>
        /// Empty override: key presses do nothing while this behavior is active.
        /// </summary>
        public override void KeyDown(object sender, KeyEventArgs e)
        {
        }

        public override void Stopping()
        {
            base.Stopping();
            MouseUp(null, null);
        }

        protected override void OnLostFocus(object sender, RoutedEventArgs e)
        {
            MouseUp(null, null);
            // Clears the global cursor override that OnGotFocus set to the hand cursor.
            Mouse.OverrideCursor = null;
        }

        protected override void OnGotFocus(object sender, RoutedEventArgs e)
        {
            Mouse.OverrideCursor = Cursors.Hand;
        }
    }
}

/*
 * Drags rectangular figures and their handles on the drawing. A press hit-tests control points
 * first and rectangular figures second, so a handle wins over the body it sits on. The hit item
 * goes into the moving list, and a grabbed figure is also queued for recalculation. Later moves
 * shift the moving items by the model-space offset. When a handle is being dragged, its first
 * dependent is resized or rotated to follow the cursor. A release without movement raises a
 * selection-changed notification, then all drag state is cleared.
 */
using DynamicGeometry;
using GuiLabs.Undo;
using IntersectionEditor.Exceptions;
using IntersectionEditor.Graphic.Actions;
using IntersectionEditor.Graphic.Figures;
using IntersectionEditor.Graphic.Helper;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using Math = DynamicGeometry.Math;

namespace IntersectionEditor.Graphic.Behaviors
{
    public class RectangleBehavior : Dragger
    {
        protected Point offsetFromFigureCenter;
        protected bool startedMoving = false;
        /// <summary>
        /// Item hit at the press; MouseMove compares it with moving[0] to tell whether the grabbed
        /// point itself is being carried.
        /// </summary>
        protected IFigure found = null;

        /// <summary>
        /// Figures handed to Move for recalculation; filled on press when a figure body is grabbed
        /// and emptied on release, not on press.
        /// </summary>
        protected List<IFigure> toRecalculate;

        public RectangleBehavior()
        {
            toRecalculate = new List<IFigure>();
        }


        public override void MouseDown(object sender, MouseButtonEventArgs e)
        {
            offsetFromFigureCenter = Coordinates(e, false, false, false);


            oldCoordinates = offsetFromFigureCenter;
            coordinatesOnMouseDown = offsetFromFigureCenter;

            startedMoving = false;

            moving = new List<IMovable>();

            found = Drawing.Figures.HitTest<ControlPoint>(offsetFromFigureCenter);
            var cPoint = found as ControlPoint;


            if (cPoint != null) //control point 
            {
                moving.Add(cPoint);
                // For a handle the grab offset is zero, and tracking starts from the handle's own
                // position rather than from the click.
                offsetFromFigureCenter = new Point(0, 0);
                oldCoordinates = cPoint.Coordinates;
            }
            else //move figure itself
            {
                found = Drawing.Figures.HitTest<IRectangularFigure>(offsetFromFigureCenter);
                var Found = found as IRectangularFigure;

                if (Found != null)
                {
                    // A rectangular figure that is not IMovable ends the press with an empty
                    // moving list, so nothing moves.
                    if (!(found is IMovable)) return;

                    moving.Add(Found as IMovable);
                    toRecalculate.Add(Found);
                    // Tracking starts at the figure's center, and the click's offset from that
                    // center is stored; a center at (10, 10) clicked at (12, 9) stores (2, -1).
                    oldCoordinates = Found.Coordinates;
                    offsetFromFigureCenter = offsetFromFigureCenter.Minus(Found.Coordinates);
                }
            }



        }


        public override void MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            Point mouseCoordinates = Coordinates(e);

            //Actual mouse move was ocurring, so the clcking was followed by a small amount of mouse move. This check confirms that there was no movement.
            if (!startedMoving)
            {
                // The first event that differs from the press point only sets startedMoving.
                // Because of the else branch no move is applied on that event, and movement begins
                // with the next one.
                if (mouseCoordinates == coordinatesOnMouseDown)
                {
                    return;
                }
                startedMoving = true;
            }
            else
            {
                if (moving != null && !moving.IsEmpty())
                {
                    // Offset from the last tracked point; the end of this method decides whether
                    // that point is the cursor or the grabbed point.
                    Point offset = mouseCoordinates.Minus(oldCoordinates);
                    Drawing.ActionManager.ExecuteImmediatelyWithoutRecording = true;
                    DynamicGeometry.Actions.Move(Drawing, moving, offset, toRecalculate);
                    Drawing.ActionManager.ExecuteImmediatelyWithoutRecording = false;

                    // Only the first moving item is examined, and only a control point drives a
                    // resize or rotation.
                    ControlPoint controlPoint = moving[0] as ControlPoint;


                    if (controlPoint != null)
                        ControlFigure(controlPoint, mouseCoordinates);


                }
            }


            oldCoordinates = Coordinates(e);

            // When the single grabbed item is a point, tracking follows the point's own position
            // rather than the cursor. The next offset is then the distance from point to cursor,
            // so the point is carried onto the cursor: a point at (10, 10) with the cursor at (12,
            // 11) gives an offset of (2, 1). Figure bodies fall through, track the cursor and keep
            // their grab distance.
            if(moving!=null 
                && moving.Count==1 
                && moving[0] is IPoint
                && found!=null 
                &&found==moving[0])
            {
                oldCoordinates = moving[0].Coordinates;
            }
        }



        public override void MouseUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // A release at the press point counts as a click, and listeners get the current
            // selection; a drag ends without that notification.
            if (Coordinates(e) == coordinatesOnMouseDown)
            {
                Drawing.RaiseSelectionChanged(Drawing.GetSelectedFigures());
            }

            startedMoving = false;
            moving = null;
            found = null;

            toRecalculate.Clear();
        }


        #region Local

        /// <summary>
        /// Requires the handle's first dependent to be an IRectangularFigure and throws
        /// UnsupportedControlledFigureException otherwise.
        /// </summary>
        protected virtual void ControlFigure(ControlPoint controlPoint, Point mouseCoordinates)
        {
            IRectangularFigure figure = controlPoint.Dependents[0] as IRectangularFigure;
            if (figure == null) throw new UnsupportedControlledFigureException();

            ResizePoint resizePoint = controlPoint as ResizePoint;

            if (resizePoint != null)
            {

                double rad = Math.ToRadians(figure.Rotation);
                // The cursor is turned about the figure's center by the figure's rotation, so the
                // size is measured along the figure's own unrotated axes.
                Point rotationPoint = Math.GetRotationPoint(mouseCoordinates, figure.Coordinates, rad);

                Point difference = rotationPoint.Minus(figure.Coordinates);

                // Size is twice the distance from the center on each axis, which keeps the center
                // fixed: center (0, 0), rotation 0 and cursor (3, -2) give width 6 and height 4.
                figure.Width = Math.Abs(difference.X) * 2;
                figure.Height = Math.Abs(difference.Y) * 2;
            }

            RotatePoint rotatePoint = controlPoint as RotatePoint;
            if (rotatePoint != null)
            {
                Point difference = mouseCoordinates.Minus(figure.Coordinates);
                // Atan covers only a half-turn, so a negative X adds pi to reach the other half. A
                // difference of (-1, 1) gives -pi/4 + pi = 3pi/4, which is 135 degrees and is
                // stored as a rotation of -135.
                double a = System.Math.Atan(difference.Y / difference.X);
                if (difference.X < 0)
                    a = Math.PI + a;
                figure.Rotation = -Math.ToDegrees(a);
            }

            // Both branches only set properties; the figure is recalculated and redrawn once,
            // here.
            figure.Recalculate();
            figure.UpdateVisual();
        }

        /// <summary>
        /// To be able to move figure
        /// </summary>
        protected IFigure FindFigureBellowMouse(MouseButtonEventArgs e)
        {
            // Also resets the press and last-tracked points to the cursor, so calling it starts a
            // fresh click comparison. It returns whatever figure the drawing's hit test reports at
            // that point, of any type.
            offsetFromFigureLeftTopCorner = Coordinates(e, false, false, false);

            oldCoordinates = offsetFromFigureLeftTopCorner;
            coordinatesOnMouseDown = offsetFromFigureLeftTopCorner;

            return this.Drawing.Figures.HitTest(offsetFromFigureLeftTopCorner);
        }



        #endregion

    }
}

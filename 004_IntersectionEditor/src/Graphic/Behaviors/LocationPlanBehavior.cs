/*
 * Lets the user drag, resize, rotate and delete location-plan figures on the drawing canvas.
 * Mouse-down records the figure under the cursor, and mouse-move then does one of two things. It
 * moves a dragged plan figure so the grab offset is kept, or it passes a dragged control point to
 * ControlFigure, which resizes or rotates the plan's graphic depending on the point's type. The
 * Delete key removes every selected plan figure inside one undo transaction opened by
 * StartTransaction. Mouse-wheel zoom is reported to the rest of the program through the event
 * aggregator.
 */
using Caliburn.Micro;
using Common;
using DynamicGeometry;
using static DynamicGeometry.Drawing;
using GuiLabs.Undo;
using IntersectionEditor.EventMessages;
using IntersectionEditor.Exceptions;
using IntersectionEditor.Graphic.Actions;
using IntersectionEditor.Graphic.Figures;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Math = DynamicGeometry.Math;

namespace IntersectionEditor.Graphic.Behaviors
{
    /// <summary>
    /// Non-shared export: MEF builds a fresh instance for each import, so drag state and the open
    /// transaction belong to one user of the behavior.
    /// </summary>
    [Export(typeof(LocationPlanBehavior))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class LocationPlanBehavior : RectangleBehavior
    {
        #region Properties

        public LocationPlanFigure LocationPlanFigure;
        private readonly IWindowManager windowManager;

        public TopologyGraphic IntersectionGraphic { get; set; }

        public Point GeoReferentPoint1 { get; set; }
        public Point GeoReferentPoint2 { get; set; }
        public IEventAggregator EventAggregator { get; set; }

        #endregion Properties

        [ImportingConstructor]
        public LocationPlanBehavior(IEventAggregator eventAggregator, IWindowManager windowManager)
        {
            EventAggregator = eventAggregator;
            this.windowManager = windowManager;
            // Registers this instance with the aggregator; the null-conditional skips registration
            // when no aggregator was injected.
            EventAggregator?.Subscribe(this);
        }

        #region Functions

        public override void MouseWheel(object sender, MouseWheelEventArgs e)
        {
            base.MouseWheel(sender, e);
            Point center = e.GetPosition(ParentCanvas);
            // Carries the canvas-relative cursor position and the reciprocal of the current unit
            // length, e.g. a unit length of 2 sends 0.5.
            EventAggregator.PublishOnUIThread(new ZoomEventMessage(center, 1 / Drawing.CoordinateSystem.UnitLength));
        }

        protected Transaction Transaction { get; set; }

        protected bool ConstructionComplete { get; set; }

        /// <summary>
        /// Marks the step complete up front, so a later StopTransaction keeps the recorded actions
        /// instead of rolling them back; actions recorded on Drawing.ActionManager meanwhile form
        /// one undo unit.
        /// </summary>
        public void StartTransaction()
        {
            ConstructionComplete = true;
            Transaction = Transaction.Create(Drawing.ActionManager, false);
        }

        /// <summary>
        /// Keeps the open transaction's actions when ConstructionComplete is set and rolls them
        /// back otherwise; the completion event and re-enabling of all figures happen even when no
        /// transaction is open.
        /// </summary>
        public void StopTransaction()
        {
            if (Transaction != null)
            {
                if (ConstructionComplete)
                    Transaction.Dispose();
                else
                    Transaction.Rollback();
                Transaction = null;
            }
            Drawing.RaiseConstructionStepComplete(new ConstructionStepCompleteEventArgs() { ConstructionComplete = true });
            Drawing.Figures.EnableAll();
        }

        protected virtual void MoveLocatonPlan(LocationPlanFigure lpFigure, Point newCoord)
        {
            if (lpFigure.TopoGraphic is LocationPlanGraphic lpGraphic)
                lpGraphic.Move(newCoord.X, newCoord.Y);
            else
                Logger.GetLog().Warn("LocationPlanGraphic is not available");
        }

        protected override void ControlFigure(ControlPoint controlPoint, Point mouseCoordinates)
        {
            // Only the first dependent is examined; a control point whose first dependent is not a
            // plan figure throws instead of being ignored.
            var lpFigure = controlPoint.Dependents[0] as LocationPlanFigure ?? throw new UnsupportedControlledFigureException();
            if (lpFigure.TopoGraphic is LocationPlanGraphic lpGraphic)
            {
                if (controlPoint is ResizePoint)
                {
                    ResizeFigure(lpFigure, mouseCoordinates, lpGraphic);
                }
                else if (controlPoint is RotatePoint)
                {
                    RotateGraphic(lpGraphic, lpFigure, mouseCoordinates);
                }
            }
            else
                Logger.GetLog().Warn("LocationPlanGraphic is not available");
        }

        #endregion Functions

        #region Mouse, Keyborad handler events

        public override void MouseDown(object sender, MouseButtonEventArgs e)
        {
            base.MouseDown(sender, e);
            found = FindFigureBellowMouse(e);
        }

        private void ResizeFigure(LocationPlanFigure lpFigure, Point mouseCoordinates, LocationPlanGraphic lpGraphic)
        {
            // Turns the cursor back by the plan's rotation around its center, so the offset is
            // measured along the plan's own axes.
            double angle = Math.ToRadians(lpFigure.Rotation);
            Point rotationPoint = Math.GetRotationPoint(mouseCoordinates, lpFigure.Coordinates, angle);
            Point offset = rotationPoint.Minus(lpFigure.Coordinates);
            // Sizes are doubled because the plan stays centered on its coordinates: an unrotated
            // offset of (3, -2) gives a width of 6 and a height of 4.
            lpGraphic.Resize(Math.Abs(offset.X) * 2, Math.Abs(offset.Y) * 2);
        }

        private void RotateGraphic(LocationPlanGraphic lpGraphic, LocationPlanFigure lpFigure, Point mouseCoordinates)
        {
            Point mouseOffset = mouseCoordinates.Minus(lpFigure.Coordinates);
            // Angle is measured from the positive Y axis toward positive X; a cursor exactly on
            // the center leaves it at 0.
            double angle = 0;
            if (mouseOffset.Y == 0)
            {
                if (mouseOffset.X > 0)
                    angle = Math.PI / 2;
                else if (mouseOffset.X < 0)
                    angle = -Math.PI / 2;
            }
            else
            {
                // Atan only covers -90° to 90°, so the two branches below move results with
                // negative Y into the correct half: offset (1, 1) gives 45°, offset (1, -1) gives
                // -45° + 180° = 135°, offset (-1, -1) gives 45° - 180° = -135°.
                angle = System.Math.Atan(mouseOffset.X / mouseOffset.Y);
                if (mouseOffset.X > 0 && mouseOffset.Y < 0)
                {
                    angle = Math.PI + angle;
                }
                else if (mouseOffset.X < 0 && mouseOffset.Y < 0)
                {
                    angle -= Math.PI;
                }
            }
            lpGraphic.Rotate(Math.ToDegrees(angle));
        }

        public override void MouseMove(object sender, MouseEventArgs e)
        {
            Point coordinates = Coordinates(e);
            // The first move after mouse-down only arms dragging once the cursor has left the
            // press position; nothing is moved on that event.
            if (!startedMoving)
            {
                if (coordinates == coordinatesOnMouseDown)
                    return;
                else
                    startedMoving = true;
            }
            else if (moving != null && !moving.IsEmpty())
            {
                var delta = coordinates.Minus(oldCoordinates);
                if (moving[0] is LocationPlanFigure lpFigure)
                {
                    // Subtracting the offset captured from the figure's center keeps the grabbed
                    // spot under the cursor instead of snapping the center to it.
                    MoveLocatonPlan(lpFigure, coordinates.Minus(offsetFromFigureCenter));
                }
                if (moving[0] is ControlPoint controlPoint)
                    ControlFigure(controlPoint, coordinates);
            }
            oldCoordinates = Coordinates(e);
            // When exactly one point is dragged and it is the figure found on press,
            // oldCoordinates follows that point's own position rather than the cursor.
            if (moving != null && moving.Count == 1 && moving[0] is IPoint && found != null && found == moving[0])
            {
                oldCoordinates = moving[0].Coordinates;
            }
        }

        /// <summary>
        /// Only Delete is handled; other keys are neither marked handled nor passed to the base
        /// class.
        /// </summary>
        public override void KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Delete)
            {
                RemoveSelectedFigures();
                e.Handled = true;
            }
        }

        #endregion Mouse, Keyborad handler events

        #region Remove Selected Figures with key Delete

        private void RemoveSelectedFigures()
        {
            // The selection is copied to a list before anything is removed, so removals cannot
            // change what is being iterated.
            var objectsToDeleteAsFigures = Drawing.GetSelectedFigures().ToList();
            StartTransaction();
            RemoveManyFigures(objectsToDeleteAsFigures);
            // Committing and clearing Transaction here means the StopTransaction call below
            // neither disposes nor rolls back; it only raises the completion event a second time
            // and re-enables the figures.
            Transaction.Commit();
            Transaction = null;
            ConstructionComplete = true;
            Drawing.RaiseConstructionStepComplete(new ConstructionStepCompleteEventArgs() { ConstructionComplete = true });
            StopTransaction();
        }

        private void RemoveManyFigures(List<IFigure> figureToRemoveList)
        {
            if (figureToRemoveList == null || !(figureToRemoveList.Count() > 0))
                return;
            // Only plan figures are removed; other selected figure types stay in the drawing.
            List<LocationPlanFigure> lpFigures = figureToRemoveList.OfType<LocationPlanFigure>().ToList();
            // Walks the list from the end; each removal goes through IntersectionGraphic's
            // action-based removal while the transaction is open.
            for (int i = lpFigures.Count - 1; i >= 0; i--)
            {
                IntersectionGraphic.RemoveChildByAction(lpFigures[i].TopoGraphic);
            }
        }

        #endregion Remove Selected Figures with key Delete
    }
}

/*
 * Selects and drags reference points on a map drawing and writes their final position back as
 * latitude and longitude. A press hit-tests the drawing: a figure whose type maps to another
 * behavior is handed off through a DynamicBehaviorChangeEventMessage, and a miss clears the
 * selection unless Ctrl is held. A hit reference point is selected and its movable parts are
 * collected. Moves record MoveFigureAction steps. A release converts the pixel position, less the
 * grab offset, to latitude and longitude, records both in one transaction on the position view
 * model and resets the figure to (0, 0). Delete removes selected reference points after
 * confirmation, Ctrl+A selects every reference point, and the wheel publishes a zoom message.
 */
using Caliburn.Micro;
using Common;
using Common.Actions;
using Common.Properties;
using Common.Utilities;
using DynamicGeometry;
using GuiLabs.Undo;
using IntersectionEditor.Graphic.Actions;
using IntersectionEditor.Graphic.Figures;
using IntersectionEditor.Graphic.Helper;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Intersection = J2735.Models;

namespace IntersectionEditor.Graphic.Behaviors
{
    /// <summary>
    /// Non-shared MEF part, so each instance keeps its own drag state.
    /// </summary>
    [Export(typeof(RefPointBehavior))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class RefPointBehavior : Behavior
    {
        public TopologyGraphic IntersectionGraphic { get; set; }

        public IEventAggregator EventAggregator { get; set; }

        #region Fields
        /// <summary>
        /// Pixel distance from the reference point's drawn position to where it was grabbed. It is
        /// subtracted at release, so the point lands where its own position was dragged rather than
        /// under the cursor.
        /// </summary>
        private Vector offsetToRefPointLongLat;
        /// <summary>
        /// A set, so a movable reached from more than one selected figure is collected only once.
        /// </summary>
        protected HashSet<IMovable> moving = null;
        /// <summary>
        /// Figure hit at the press; it survives the release, the next press overwrites it, and
        /// OnLostFocus clears it.
        /// </summary>
        protected IFigure figureUnderMouse = null;
        protected Point oldCoordinates;
        protected Point coordinatesOnMouseDown;
        private bool startedMoving = false;
        private List<IFigure> figureToMoveList;
        #endregion

        [ImportingConstructor]
        public RefPointBehavior(IEventAggregator eventAggregator)
        {
            this.EventAggregator = eventAggregator;
            EventAggregator?.Subscribe(this);
        }

        public override string Name
        {
            get { return "Select"; }
        }

        public override System.Windows.Controls.Canvas ParentCanvas
        {
            get => base.ParentCanvas;
            set
            {
                // Only LostFocus and MouseLeave are handled here, in addition to whatever the base
                // property does. They are detached from the old canvas before the base setter
                // runs, so a reassignment never doubles them.
                if (ParentCanvas != null)
                {
                    ParentCanvas.LostFocus -= OnLostFocus;
                    ParentCanvas.MouseLeave -= OnLostFocus;
                }

                base.ParentCanvas = value;
                if (ParentCanvas != null)
                {
                    ParentCanvas.LostFocus += OnLostFocus;
                    ParentCanvas.MouseLeave += OnLostFocus;
                }

            }
        }

        public override void MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {

            coordinatesOnMouseDown = Coordinates(e, false, false, false);

            figureUnderMouse = Drawing.Figures.HitTest(coordinatesOnMouseDown);
			// A figure whose type has a registered behavior other than this one is passed on with
			// the original sender and event args, so the new behavior can handle this same press;
			// nothing else happens here.
			if (figureUnderMouse != null && FigureSelectionHelper.IFigureTypeToBehaviorTypeDictionary.TryGetValue(figureUnderMouse.GetType(), out EventMessages.BehaviorType behaviorType)
                && !behaviorType.Equals(EventMessages.BehaviorType.RefPointBehavior))
            {
                EventAggregator.PublishOnUIThread(new EventMessages.DynamicBehaviorChangeEventMessage(behaviorType, sender, e));
                return;
            }
            startedMoving = false;
            // Pressing empty space or a figure that is not a reference point clears the selection
            // unless Ctrl is held, and starts no drag.
            if (figureUnderMouse == null || !FigureTypeMatches(figureUnderMouse))
            {
                if (!IsCtrlPressed())
                {
                    SelectDragHelper.DeselectAllFigures(Drawing);
                }

                return;
            }

            if (!FigureTypeMatches(figureUnderMouse))
                return;

            // Grab offset in canvas pixels: a click at (205, 103) on a point drawn at (200, 100)
            // stores (5, 3).
            offsetToRefPointLongLat = e.GetPosition(ParentCanvas) - ToPhysical(((RefPointFigure)figureUnderMouse).Coordinates);
            // The selection is changed first; PrepareToMoveFigure then reads the figure's Selected
            // state to choose between the whole selection and this figure alone.
            UpdateFigureSelection();

            PrepareToMoveFigure(figureUnderMouse);

            // The flag stays raised for the whole drag, so every MoveFigureAction recorded in
            // MouseMove runs with it set; MouseUp lowers it first.
            Drawing.ActionManager.ExecuteImmediatelyWithoutRecording = true;
        }

        public override void RightMouseDown(object sender, MouseButtonEventArgs e)
        {
            // A right press drops the moving set, so later moves move nothing.
            startedMoving = false;
            moving = null;
        }

        private void PrepareToMoveFigure(IFigure figureToMove)
        {
            if (figureToMove == null) return;
            moving = new HashSet<IMovable>();

            oldCoordinates = coordinatesOnMouseDown;

            // A selected figure drags the whole current selection with it; an unselected one moves
            // alone.
            if (figureToMove.Selected)
            {
                figureToMoveList = Drawing.GetSelectedFigures().ToList();
            }
            else
            {
                if (!IsCtrlPressed() && !FigureTypeMatches(figureToMove))
                {
                    SelectDragHelper.DeselectAllFigures(Drawing);
                }

                figureToMoveList = new List<IFigure>();
                figureToMoveList.Add(figureToMove);
            }

            foreach (IFigure item in figureToMoveList)
            {
                // Each figure adds its movable parts to the shared set.
                SelectDragHelper.FindMovableFigures(item, moving);
            }
        }

        private bool FigureTypeMatches(IFigure figure)
        {
            if (figure is RefPointFigure) return true;
            return false;
        }

        public override void MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            Point mouseCoordinates = Coordinates(e, false, false, false);
            Point mouseCoordinates1 = e.GetPosition(ParentCanvas);

            // Unlike a drag that waits a step, the first event that differs from the press point
            // both sets startedMoving and is applied at once.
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
                // Offset from the last tracked point, so each recorded action carries only the
                // step since the previous event.
                Point offset = mouseCoordinates.Minus(oldCoordinates);

                var moveAction = new MoveFigureAction(Drawing, moving, offset);
                Drawing.ActionManager.RecordAction(moveAction);
            }

            oldCoordinates = Coordinates(e);
        }

        public override void MouseUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Lowered before anything else, so it is reset on every release, including a plain
            // click.
            Drawing.ActionManager.ExecuteImmediatelyWithoutRecording = false;

            var mouseCoordinates = Coordinates(e, false, false, false);
            // A click without a drag only clears the drag state; no position is converted.
            if ((mouseCoordinates == coordinatesOnMouseDown) && (!startedMoving))
            {
                startedMoving = false;
                moving = null;
                return;
            }

            var mouseCoordinates1 = e.GetPosition(ParentCanvas);
            // Continuing the example, a release at (305, 153) gives (300, 150), which is then
            // converted to latitude and longitude.
            var p = mouseCoordinates1 - offsetToRefPointLongLat;

            // Assumes the drawing is a Map2xDrawing, whose converter maps canvas pixels to
            // latitude and longitude.
            var mapConverter = (Drawing as Map2xDrawing).MapConverter;
            var result = mapConverter.PixelXYToLatLong(p.X, p.Y);

            // Change the Latitude and Longitude
            if (figureUnderMouse != null && figureUnderMouse is RefPointFigure)
            {
                // The new position is written to the view model of the reference point's topology
                // graphic, not to the figure.
                var dataContext = ((figureUnderMouse as RefPointFigure).TopoGraphic).DataContext as IntersectionEditor.ViewModels.Data.Position3DViewModel;

                // Both property changes are recorded inside one transaction, so the action manager
                // groups them as a single step.
                using (Drawing.ActionManager.CreateTransaction())
                {
                    var latitudeAction = new ChangePropertyAction(dataContext, PropertyUtility.GetPropertyName(() => dataContext.Latitude), result.Latitude, false);
                    var longitudeAction = new ChangePropertyAction(dataContext, PropertyUtility.GetPropertyName(() => dataContext.Longitude), result.Longitude, false);
                    Drawing.ActionManager.RecordAction(latitudeAction);
                    Drawing.ActionManager.RecordAction(longitudeAction);
                }

                (figureUnderMouse as RefPointFigure).MoveTo(new Point(0, 0));

                // After the new latitude and longitude are recorded, the figure's own coordinates
                // are set back to (0, 0) and the figure is redrawn.
                figureUnderMouse.RecalculateAndUpdateVisual();
            }

            startedMoving = false;
            moving = null;
        }
        #region OverridesLocalMethods

        /// <summary>
        /// Runs on focus loss and when the pointer leaves the canvas. The grabbed reference point
        /// is set back to (0, 0) and redrawn with no latitude or longitude recorded, and all drag
        /// state, including the hit figure, is cleared.
        /// </summary>
        protected virtual void OnLostFocus(object sender, RoutedEventArgs e)
        {
            // Change the Latitude and Longitude
            if (figureUnderMouse != null && figureUnderMouse is RefPointFigure)
            {
                (figureUnderMouse as RefPointFigure).MoveTo(new Point(0, 0));
                figureUnderMouse.RecalculateAndUpdateVisual();
            }
            figureUnderMouse = null;
            startedMoving = false;
            moving = null;
        }
        #endregion

        public override void MouseWheel(object sender, MouseWheelEventArgs e)
        {
            base.MouseWheel(sender, e);

            var mouseCoordinates = e.GetPosition(ParentCanvas);


            // The message carries the pointer's canvas position and the reciprocal of the unit
            // length; a unit length of 20 gives 0.05.
            EventAggregator.PublishOnUIThread(new EventMessages.ZoomEventMessage(mouseCoordinates, 1 / Drawing.CoordinateSystem.UnitLength));
        }

        private void UpdateFigureSelection()
        {
            if (figureUnderMouse == null) return;
            if (!FigureTypeMatches(figureUnderMouse))
                return;

            var figure = figureUnderMouse as ITopologyFigure;
            // Without Ctrl the figure's topology graphic is selected; with Ctrl its selection is
            // toggled from the figure's current state.
            if (!IsCtrlPressed())
            {
                figure.TopoGraphic.SetSelected(true);
            }
            else
            {
                figure.TopoGraphic.SetSelected(!figureUnderMouse.Selected, true);
            }
        }

        public override void KeyDown(object sender, KeyEventArgs e)
        {
            var selectedFigures = Drawing.GetSelectedFigures();
            // Delete acts only when something is selected. Both keys mark the event handled so it
            // goes no further.
            if (e.Key == Key.Delete && !selectedFigures.IsEmpty())
            {
                RemoveSelectedFigures();
                e.Handled = true;
            }
            else if (e.Key == Key.A && IsCtrlPressed())
            {
                SelectAllFiguresOfPresentLayer();
                e.Handled = true;
            }
          }

        private void RemoveSelectedFigures()
        {
            var figureToRemoveList = Drawing.GetSelectedFigures().ToList();
            // The transaction is committed and set to null before StopTransaction runs.
            // StopTransaction therefore skips its dispose or rollback and only raises the
            // completion event and re-enables all figures.
            StartTransaction();
            RemoveManyFigures(figureToRemoveList);
            Transaction.Commit();
            Transaction = null;
            ConstructionComplete = true;
            Drawing.RaiseConstructionStepComplete(new Drawing.ConstructionStepCompleteEventArgs { ConstructionComplete = true });
            StopTransaction();
        }

        private void RemoveManyFigures(List<IFigure> figureToRemoveList)
        {
            if (figureToRemoveList == null || figureToRemoveList.Count <= 0)
                return;

            // Only reference points are removed; other selected figures are left in place.
            List<RefPointFigure> refPointFigureList = figureToRemoveList.OfType<RefPointFigure>().ToList();

            RemoveManyRefPoints(refPointFigureList);
        }

        private void RemoveManyRefPoints(List<RefPointFigure> refPointToRemoveList)
        {
            if (refPointToRemoveList == null || refPointToRemoveList.Count <= 0)
                return;

            // Nothing is removed unless the user answers Yes, but the caller still commits its
            // transaction either way.
            var result = MessageBoxUtility.ShowConfirmYesNo(Resources.Confirm_RemovingReferencePoint);
            if (result != MessageBoxResult.Yes)
                return;

			foreach (var refPoint in refPointToRemoveList)
            {
				
				// Each point is removed through its parent TopologyGraphic's action method rather
				// than directly from the drawing.
				var refPointGraphic = refPoint.TopoGraphic as RefPointGraphic;
                var topology = refPointGraphic.Parent as TopologyGraphic;
                topology.RemoveRefPointByAction(refPointGraphic);

			}
        }

        private void SelectAllFiguresOfPresentLayer()
        {
            // Scans every topology figure in the drawing and selects each whose object type is
            // ReferencePoint. The second argument is the same one used for Ctrl selection in
            // UpdateFigureSelection.
            var figures = Drawing.Figures.OfType<ITopologyFigure>().ToList();
            foreach (var figure in figures)
            {
                if (figure.ObjectType == Intersection.ObjectType.ReferencePoint)
                {
                    figure.TopoGraphic.SetSelected(true, true);
                }

            }
        }

        protected Transaction Transaction { get; set; }

        /// <summary>
        /// When true, StopTransaction disposes the transaction; when false, it rolls it back.
        /// </summary>
        protected bool ConstructionComplete { get; set; }

        public void StartTransaction()
        {
            ConstructionComplete = true;
            // Marks construction complete in advance and opens the transaction on the drawing's
            // action manager.
            Transaction = Transaction.Create(Drawing.ActionManager, false);
        }

        public void StopTransaction()
        {
            if (Transaction != null)
            {
                // With ConstructionComplete set the transaction is disposed, otherwise it is
                // rolled back; either way the reference is then released.
                if (ConstructionComplete)
                {
                    Transaction.Dispose();

                }
                else
                {
                    Transaction.Rollback();
                }
                Transaction = null;
            }
            // The event is raised and all figures are re-enabled even when there was no open
            // transaction.
            Drawing.RaiseConstructionStepComplete(new Drawing.ConstructionStepCompleteEventArgs { ConstructionComplete = true });
            Drawing.Figures.EnableAll();

        }
    }
}

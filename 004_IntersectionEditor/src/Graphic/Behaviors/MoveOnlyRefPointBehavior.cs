/*
 * Implements a canvas tool that lets the user drag an intersection's reference point and, on
 * release, stores the drop position as new latitude and longitude in the point's view model; it
 * also handles Delete and Ctrl+A for the selection. MouseDown hit-tests, and hands off to another
 * behavior through a message when the figure belongs to one. Otherwise it records the grab offset,
 * updates selection and gathers the movable set. MouseMove records incremental moves while undo
 * recording is suspended, and MouseUp converts the pixel position to latitude/longitude in one
 * transaction. The drag fields are shared state, cleared on MouseUp and on focus loss or mouse
 * leave.
 */
using Caliburn.Micro;
using Common.Actions;
using Common.Utilities;
using DynamicGeometry;
using GuiLabs.Undo;
using IntersectionEditor.EventMessages;
using IntersectionEditor.Graphic.Actions;
using IntersectionEditor.Graphic.Figures;
using IntersectionEditor.Graphic.Helper;
using IntersectionEditor.ViewModels.Data;
using J2735.Models;
using MapControl;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Math = DynamicGeometry.Math;

namespace IntersectionEditor.Graphic.Behaviors
{
    /// <summary>
    /// A MEF export with NonShared creation policy, so each import gets its own instance and drag
    /// state is never shared between consumers.
    /// </summary>
    [Export(typeof(MoveOnlyRefPointBehavior)),
   PartCreationPolicy(CreationPolicy.NonShared)]
    public class MoveOnlyRefPointBehavior : Behavior
    {
        /// <summary>
        /// Layer this behavior works on; Ctrl+A selects only topology figures whose ObjectType
        /// equals it.
        /// </summary>
        public ObjectType PresentObjectType { get; protected set; }

        /// <summary>
        /// Movables gathered at mouse-down for the current drag; null when no drag is in progress,
        /// and a set so a movable reached from several selected figures is moved once.
        /// </summary>
        protected HashSet<IMovable> moving = null;
        /// <summary>
        /// Figure hit at mouse-down, kept until MouseUp or focus loss so the release can update its
        /// view model.
        /// </summary>
        protected IFigure figureUnderMouse = null;
        private bool startedMoving = false;
        /// <summary>
        /// Pixel vector from the reference point's on-screen position to the click point,
        /// subtracted on release so the point lands where it was grabbed rather than under the
        /// cursor.
        /// </summary>
        private Vector offsetToRefPointLongLat;

        public TopologyGraphic IntersectionGraphic { get; set; }
        public IEventAggregator EventAggregator { get; set; }

        /// <summary>
        /// Logical coordinates of the previous mouse event; each move is recorded as the delta from
        /// here.
        /// </summary>
        protected Point oldCoordinates;
        protected Point coordinatesOnMouseDown;

        [ImportingConstructor]
        public MoveOnlyRefPointBehavior(IEventAggregator eventAggregator)
        {
            EventAggregator = eventAggregator;
            // The null-conditional only guards subscription; later handlers publish through
            // EventAggregator without a check.
            EventAggregator?.Subscribe(this);
            PresentObjectType = ObjectType.Intersection;
        }

        public override string Name
        {
            // This display name is what this behavior reports as its name.
            get { return "Select"; }
        }

        public override Canvas ParentCanvas
        {
            get
            {
                return base.ParentCanvas;
            }
            set
            {
                // Handlers are detached from the old canvas before the base setter replaces it, so
                // a reassigned canvas does not keep calling OnLostFocus on this behavior.
                if (ParentCanvas != null)
                {
                    ParentCanvas.LostFocus -= OnLostFocus;
                    ParentCanvas.MouseLeave -= OnLostFocus;
                }

                base.ParentCanvas = value;

                if (ParentCanvas != null)
                {
                    ParentCanvas.LostFocus += OnLostFocus;
                    // Leaving the canvas is treated like losing focus, which abandons any drag in
                    // progress.
                    ParentCanvas.MouseLeave += OnLostFocus;
                }
            }
        }

        public override void MouseDown(object sender, MouseButtonEventArgs e)
        {
            coordinatesOnMouseDown = Coordinates(e);
            figureUnderMouse = Drawing.Figures.HitTest(coordinatesOnMouseDown);

            if (figureUnderMouse != null)
            {
                // Figures mapped to a different behavior type are handed off by publishing a
                // change request carrying the original sender and event args; in that path no drag
                // state is set up here.
                if (FigureSelectionHelper.IFigureTypeToBehaviorTypeDictionary.TryGetValue(figureUnderMouse.GetType(), out BehaviorType behaviorType)
                    && !behaviorType.Equals(BehaviorType.RefPointBehavior))
                {
                    // Request changing behavior to the behavior corresponding to the selected figure
                    EventAggregator.PublishOnUIThread(new DynamicBehaviorChangeEventMessage(behaviorType, sender, e));
                    return;
                }
            }

            startedMoving = false;

            // Clicking empty space or a non-reference-point figure clears the selection unless
            // Ctrl is held, and starts no drag.
            if (figureUnderMouse == null || !FigureTypeMatches(figureUnderMouse))
            {
                if (!Behavior.IsCtrlPressed())
                {
                    SelectDragHelper.DeselectAllFigures(Drawing);
                }
            }
            else
            {
                // Example: if the point is drawn at pixel (200,100) and the click is at (205,100),
                // the offset is (5,0).
                offsetToRefPointLongLat = e.GetPosition(ParentCanvas) - ToPhysical((figureUnderMouse as RefPointFigure).Coordinates);
                // Select the figure under mouse cursor
                UpdateFigureSelection();
                // Prepare to move the figure under mouse cursor
                PrepareToMoveFigure(figureUnderMouse);

                // While this flag is set, the per-move MoveFigureActions run immediately without
                // being kept as undo steps; only the latitude/longitude change recorded in MouseUp
                // is meant to be undoable.
                Drawing.ActionManager.ExecuteImmediatelyWithoutRecording = true;
            }
        }

        /// <summary>
        /// Prepare the figure to move
        /// </summary>
        /// <param name="figureToMove"></param>
        private void PrepareToMoveFigure(IFigure figureToMove)
        {
            if (figureToMove == null)
                return;

            moving = new HashSet<IMovable>();
            oldCoordinates = coordinatesOnMouseDown;
            List<IFigure> figuresToLook;
            // A selected figure drags the whole current selection along; an unselected one drags
            // only itself.
            if (figureToMove.Selected)
                figuresToLook = Drawing.GetSelectedFigures().ToList();
            else
            {
                if (!Behavior.IsCtrlPressed() && !FigureTypeMatches(figureToMove))
                {
                    SelectDragHelper.DeselectAllFigures(Drawing);
                }
                figuresToLook = new List<IFigure>();
                figuresToLook.Add(figureToMove);
            }

            foreach (IFigure f in figuresToLook)
            {
                // Each figure contributes its movable parts to the shared set.
                SelectDragHelper.FindMovableFigures(f, moving);
            }
        }

        private bool FigureTypeMatches(IFigure figure)
        {
            if (figure is RefPointFigure)
                return true;
            else
                return false;
        }

        public override void MouseMove(object sender, MouseEventArgs e)
        {
            Point coords = Coordinates(e);
            Point coordsMouse = e.GetPosition(ParentCanvas);
            if (!startedMoving)
            {
                // A drag begins only once the logical position differs from the mouse-down
                // position, so a plain click records no move.
                if (coords == coordinatesOnMouseDown)
                {
                    return;
                }
                startedMoving = true;
            }
            if (moving != null && !moving.IsEmpty())
            {
                // Example: mouse-down at (10,10), then moves to (12,13) and (15,13) record
                // movements (2,3) and (3,0), because oldCoordinates advances after each event.
                Point movement = coords.Minus(oldCoordinates);
                MoveFigureAction action = new MoveFigureAction(Drawing, moving, movement);

                Drawing.ActionManager.RecordAction(action);
            }

            oldCoordinates = Coordinates(e);
        }

        public override void MouseUp(object sender, MouseButtonEventArgs e)
        {
            // Recording is restored before any early return, so a click without movement also
            // leaves the action manager recording normally.
            Drawing.ActionManager.ExecuteImmediatelyWithoutRecording = false;
            Point coords = Coordinates(e);
            // A click with no movement just discards the drag set and changes no coordinates.
            if (coords == coordinatesOnMouseDown && !startedMoving)
            {
                startedMoving = false;
                moving = null;
                return;
            }
            Point mousePositionCoord = e.GetPosition(ParentCanvas);
            // Removing the grab offset: releasing at pixel (205,100) with offset (5,0) converts
            // (200,100) to latitude/longitude.
            mousePositionCoord -= offsetToRefPointLongLat;
            APIMapControl.IMapControl mapConverter = (Drawing as Map2xDrawing).MapConverter;
            MapControl.GeoPoint mousePositionGeoPoint = mapConverter.PixelXYToLatLong(mousePositionCoord.X, mousePositionCoord.Y);

            if (figureUnderMouse != null && figureUnderMouse is RefPointFigure)
            {
                var vm = ((figureUnderMouse as RefPointFigure).TopoGraphic.DataContext as Position3DViewModel);
                // The drop is accepted only if both latitude and longitude moved less than
                // MaxLatLongOffset degrees; from latitude 42.3000, a drop at 42.3030 (difference
                // 0.003) passes, while 42.3050 (0.005) shows an error and keeps the old values.
                if (Math.Abs(vm.Latitude - mousePositionGeoPoint.Latitude) < MaxLatLongOffset &&
                Math.Abs(vm.Longitude - mousePositionGeoPoint.Longitude) < MaxLatLongOffset)
                {
                    // Both property changes are recorded inside one transaction so they undo and
                    // redo together.
                    using (Drawing.ActionManager.CreateTransaction())
                    {
                        ChangePropertyAction action_lat = new ChangePropertyAction(vm,
                            nameof(vm.Latitude), mousePositionGeoPoint.Latitude, true);
                        ChangePropertyAction action_long = new ChangePropertyAction(vm,
                            nameof(vm.Longitude), mousePositionGeoPoint.Longitude, true);

                        Drawing.ActionManager.RecordAction(action_lat);
                        Drawing.ActionManager.RecordAction(action_long);
                    }
                }
                else
                {
                    MessageBoxUtility.ShowError(Common.Properties.Resources.RefPointMovingLongLatInvalid);
                }


                (figureUnderMouse as RefPointFigure).MoveTo(new Point(0, 0));
                // Whether or not the drop was accepted, the figure is put back at drawing
                // coordinates (0,0) and redrawn, discarding the visual drag.
                figureUnderMouse.RecalculateAndUpdateVisual();

            }

            startedMoving = false;
            moving = null;
        }

        protected virtual void OnLostFocus(object sender, RoutedEventArgs e)
        {
            // Abandoning the drag returns the reference point to (0,0) like MouseUp, but records
            // no coordinate change.
            if (figureUnderMouse != null && figureUnderMouse is RefPointFigure)
            {
                (figureUnderMouse as RefPointFigure).MoveTo(new Point(0, 0));
                figureUnderMouse.RecalculateAndUpdateVisual();
            }
            figureUnderMouse = null;
            startedMoving = false;
            moving = null;
        }

        public override void MouseWheel(object sender, MouseWheelEventArgs e)
        {
            base.MouseWheel(sender, e);
            Point coordMouse = e.GetPosition(ParentCanvas);
            // The zoom message carries the mouse position and the reciprocal of the coordinate
            // system's unit length.
            EventAggregator.PublishOnUIThread(new ZoomEventMessage(coordMouse, 1 / Drawing.CoordinateSystem.UnitLength));
        }

        private void UpdateFigureSelection()
        {
            // Only reference point figures change selection here.
            if (figureUnderMouse == null || !FigureTypeMatches(figureUnderMouse))
                return;

            ITopologyFigure topoFigure = figureUnderMouse as ITopologyFigure;

            // Default, deselect all other figures
            if (!IsCtrlPressed())
            {
                // Without Ctrl the figure is selected with false as the second argument; with Ctrl
                // its current state is toggled and true is passed instead.
                topoFigure.TopoGraphic.SetSelected(true, false);
            }
            // If (Ctrl key is pressed), select or cancel selection of the figure
            // by toggling its selection
            else
            {
                topoFigure.TopoGraphic.SetSelected(!figureUnderMouse.Selected, true);
            }
        }

        public override void KeyDown(object sender, KeyEventArgs e)
        {
            IEnumerable<IFigure> selectedFigures = Drawing.GetSelectedFigures();
            // Delete acts only when something is selected; Ctrl+A selects the present layer.
            // Either way the key is marked handled so it goes no further.
            if ((e.Key == Key.Delete) && !selectedFigures.IsEmpty())
            {
                RemoveSelectedFigures();
                e.Handled = true;
            }
            else if ((e.Key == Key.A) && Behavior.IsCtrlPressed())
            {
                SelectAllFiguresOfPresentLayer();
                e.Handled = true;
            }
        }

        private void RemoveSelectedFigures()
        {
            List<IFigure> figuresInDrawing = Drawing.GetSelectedFigures().ToList();
            StartTransaction();

            RemoveManyFigures(figuresInDrawing);

            // Transaction is nulled after Commit, so StopTransaction skips its dispose/rollback
            // branch and only raises the completion event and re-enables all figures.
            Transaction.Commit();
            Transaction = null;
            ConstructionComplete = true;
            Drawing.RaiseConstructionStepComplete(new DynamicGeometry.Drawing.ConstructionStepCompleteEventArgs() { ConstructionComplete = true });
            StopTransaction();
        }

        private void RemoveManyFigures(List<IFigure> figureToRemoveList)
        {
            if (figureToRemoveList == null || figureToRemoveList.Count <= 0)
                return;

            // Remove all RefPoints
            var refPointToRemoveList = figureToRemoveList.OfType<RefPointFigure>().ToList();
            // Reference points are removed before connections; declining the reference point
            // confirmation still lets selected connections be removed.
            RemoveManyRefPoints(refPointToRemoveList);

            // Remove all Connections
            var cntnToRemoveList = figureToRemoveList.OfType<ConnectionFigure>().ToList();
            RemoveManyConnections(cntnToRemoveList);
        }

        private void RemoveManyRefPoints(List<RefPointFigure> refPointToRemoveList)
        {
            if (refPointToRemoveList == null || refPointToRemoveList.Count <= 0)
                return;
            
            #region Remove figures belong to Lane or Intersection

            // Show confirm removing
            MessageBoxResult mesResult = MessageBoxUtility.ShowConfirmYesNo(Common.Properties.Resources.Confirm_RemovingReferencePoint);

            if (mesResult != MessageBoxResult.Yes)
                return;

            foreach (RefPointFigure refPointToRemove in refPointToRemoveList)
            {
                RefPointGraphic refPointGraphic = refPointToRemove.TopoGraphic as RefPointGraphic;
                TopologyGraphic intersection = refPointGraphic.Parent as TopologyGraphic;
                // Each reference point is removed through its parent topology graphic as a
                // recorded action.
                intersection.RemoveRefPointByAction(refPointGraphic);
            }

            #endregion Remove figures belong to Lane or Intersection

        }

        private void RemoveManyConnections(List<ConnectionFigure> cntnToRemoveList)
        {
            if (cntnToRemoveList == null || cntnToRemoveList.Count <= 0)
                return;

            // For each connection, the lanes among the dependents of its first dependency are
            // found, and the first such lane removes the connection graphic; connections with no
            // such lane are left in place.
            for(int cnt = cntnToRemoveList.Count - 1; cnt >= 0; cnt--)
            {
                var lanelist = cntnToRemoveList[cnt].Dependencies[0].Dependents.OfType<LaneFigure>().ToList();
                if (lanelist.Count <= 0)
                    continue;
                lanelist[0].TopoGraphic.RemoveChildByAction(cntnToRemoveList[cnt].TopoGraphic);
            }

        }

        private void SelectAllFiguresOfPresentLayer()
        {
            List<ITopologyFigure> figuresInDrawing = Drawing.Figures.OfType<ITopologyFigure>().ToList();

            foreach (ITopologyFigure topoFigure in figuresInDrawing)
            {
                // Only figures of the present layer type, which is Intersection here, are added to
                // the selection; selection on other layers stays as it is.
                if (topoFigure.ObjectType == PresentObjectType)
                {
                    topoFigure.TopoGraphic.SetSelected(true, true);
                }
            }
        }

        protected Transaction Transaction { get; set; }
        protected bool ConstructionComplete { get; set; }
        public void StartTransaction()
        {
            ConstructionComplete = true;
            // ConstructionComplete starts true, so StopTransaction disposes the transaction rather
            // than rolling it back unless the flag is cleared in between.
            Transaction = Transaction.Create(Drawing.ActionManager, false);
        }
        /// <summary>
        /// Maximum change in degrees, for latitude and longitude each, that a single reference
        /// point drag may apply; public and static, so it is shared by all instances.
        /// </summary>
        public static double MaxLatLongOffset = 0.004;
        /// <summary>
        /// Hides the base StopTransaction; called through this type, it ends any open transaction
        /// by disposing it if construction completed or rolling it back otherwise, then always
        /// raises the completion event and re-enables all figures.
        /// </summary>
        public new void StopTransaction()
        {
            if (Transaction != null)
            {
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
            Drawing.RaiseConstructionStepComplete(new DynamicGeometry.Drawing.ConstructionStepCompleteEventArgs() { ConstructionComplete = true });
            Drawing.Figures.EnableAll();
        }
    }
}

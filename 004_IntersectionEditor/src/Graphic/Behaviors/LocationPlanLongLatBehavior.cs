/*
 * Places a location plan by geographic reference points instead of by dragging; mouse-move does
 * nothing here. Clicking a plan figure remembers the figure and the click position and opens a
 * context menu. Its first two entries add move point 1 or 2 at that spot and open a modal dialog
 * for the point's coordinates; clicking an existing move point reopens that dialog. The third
 * entry records a MoveLocationPlanAction built from the plan and the two reference points once
 * CheckMoveState accepts both. It then hides the points and resets all their coordinates to zero,
 * which CheckMoveState and CheckDistance read as unset. Zoom, transactions and ControlFigure's
 * resize and rotate are the same code as in LocationPlanBehavior.
 */
using Caliburn.Micro;
using Common;
using Common.Properties;
using Common.Utilities;
using DynamicGeometry;
using static DynamicGeometry.Drawing;
using GuiLabs.Undo;
using IntersectionEditor.EventMessages;
using IntersectionEditor.Exceptions;
using IntersectionEditor.Graphic.Actions;
using IntersectionEditor.Graphic.Figures;
using IntersectionEditor.Utilities;
using IntersectionEditor.ViewModels;
using System;
using System.ComponentModel.Composition;
using System.Drawing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Control = System.Windows.Forms.Control;
using Math = DynamicGeometry.Math;
using Point = System.Windows.Point;

namespace IntersectionEditor.Graphic.Behaviors
{
    /// <summary>
    /// Non-shared export: each import gets its own instance, so the chosen plan figure and
    /// reference points are not shared.
    /// </summary>
    [Export(typeof(LocationPlanLongLatBehavior))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class LocationPlanLongLatBehavior : RectangleBehavior
    {
        #region Properties

        /// <summary>
        /// Plan figure from the latest mouse-down on a plan; the menu handlers, CheckDistance, Move
        /// and CheckMoveState all read it and assume it is set.
        /// </summary>
        public LocationPlanFigure LocationPlanFigure;
        /// <summary>
        /// Canvas-pixel position of that mouse-down, converted to logical coordinates only when a
        /// menu entry adds a move point.
        /// </summary>
        private Point movePointCoordinate;
        private readonly IWindowManager windowManager;

        public TopologyGraphic IntersectionGraphic { get; set; }

        /// <summary>
        /// Geographic reference passed to the lat/long conversion and to the move action; (0, 0)
        /// counts as not yet set.
        /// </summary>
        public Point GeoReferentPoint1 { get; set; }
        public Point GeoReferentPoint2 { get; set; }
        public IEventAggregator EventAggregator { get; set; }

        #endregion Properties

        [ImportingConstructor]
        public LocationPlanLongLatBehavior(IEventAggregator eventAggregator, IWindowManager windowManager)
        {
            EventAggregator = eventAggregator;
            this.windowManager = windowManager;
            // Registers this instance with the aggregator unless none was injected.
            EventAggregator?.Subscribe(this);
        }

        #region Functions

        public override void MouseWheel(object sender, MouseWheelEventArgs e)
        {
            base.MouseWheel(sender, e);
            Point center = e.GetPosition(ParentCanvas);
            // Zoom message holds the canvas-relative cursor and the reciprocal of the unit length.
            EventAggregator.PublishOnUIThread(new ZoomEventMessage(center, 1 / Drawing.CoordinateSystem.UnitLength));
        }

        protected Transaction Transaction { get; set; }

        protected bool ConstructionComplete { get; set; }

        /// <summary>
        /// Marks the step complete so StopTransaction keeps rather than rolls back the grouped
        /// actions.
        /// </summary>
        public void StartTransaction()
        {
            ConstructionComplete = true;
            Transaction = Transaction.Create(Drawing.ActionManager, false);
        }

        /// <summary>
        /// Dispose keeps the actions and Rollback undoes them; the event and re-enabling run even
        /// without an open transaction.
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
            // Throws when the control point's first dependent is not a plan figure.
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

            // A plan figure opens the context menu and a move point opens the coordinate dialog;
            // anything else found has no further effect here.
            this.found = FindFigureBellowMouse(e);
            if (found is LocationPlanFigure lpFigure)
            {
                LocationPlanFigure = lpFigure;
                // Stored now so the new move point lands where the plan was clicked, not where the
                // cursor is when the menu entry is chosen.
                movePointCoordinate = e.GetPosition(ParentCanvas);
                SetMenuContext();
            }
            if (found is MovePoint movePoint)
            {
                // Control.MousePosition is the screen-pixel cursor position, used only to place
                // the dialog near the cursor.
                ShowSetCoordinate(Control.MousePosition, movePoint);
            }
        }

        /// <summary>
        /// Deliberately empty: dragging neither moves, resizes nor rotates anything, and the base
        /// move handling is not run.
        /// </summary>
        public override void MouseMove(object sender, MouseEventArgs e)
        {
        }

        private void ResizeFigure(LocationPlanFigure lpFigure, Point mouseCoordinates, LocationPlanGraphic lpGraphic)
        {
            double angle = Math.ToRadians(lpFigure.Rotation);
            // Removes the plan's rotation so the offset follows its own axes; the size is twice
            // the offset because the plan stays centered.
            Point rotationPoint = Math.GetRotationPoint(mouseCoordinates, lpFigure.Coordinates, angle);
            Point offset = rotationPoint.Minus(lpFigure.Coordinates);
            lpGraphic.Resize(Math.Abs(offset.X) * 2, Math.Abs(offset.Y) * 2);
        }

        private void RotateGraphic(LocationPlanGraphic lpGraphic, LocationPlanFigure lpFigure, Point mouseCoordinates)
        {
            // Angle from the positive Y axis toward positive X: offset (1, -1) gives atan(-1) +
            // 180° = 135°, offset (-1, -1) gives 45° - 180° = -135°.
            Point mouseOffset = mouseCoordinates.Minus(lpFigure.Coordinates);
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
                angle = System.Math.Atan(mouseOffset.X / mouseOffset.Y);
                if (mouseOffset.X > 0 && mouseOffset.Y < 0)
                {
                    angle = Math.PI + angle;
                }
                else if (mouseOffset.X < 0 && mouseOffset.Y < 0)
                {
                    angle = (angle - Math.PI);
                }
            }
            lpGraphic.Rotate(Math.ToDegrees(angle));
        }

        private void Move()
        {
            // A refused move leaves both points and coordinates untouched and only shows an error.
            if (CheckMoveState())
            {
                if (LocationPlanFigure.TopoGraphic is LocationPlanGraphic lpGraphic)
                {
                    var moveAction = new MoveLocationPlanAction(lpGraphic, LocationPlanFigure, GeoReferentPoint1, GeoReferentPoint2);
                    // Recorded through the action manager, so the move can be undone as one
                    // action.
                    Drawing.ActionManager.RecordAction(moveAction);
                    // Cleared after recording, so a further move needs both points and both
                    // coordinates entered again.
                    HideMovePoint();
                }
            }
            else
            {
                MessageBoxUtility.ShowError(Resources.MessageCannotMoveLocationPlan);
            }
        }

        /// <summary>
        /// With point 1 the location is compared with reference point 2, with any other value with
        /// reference point 1. The result is true when that other reference is still (0, 0).
        /// Otherwise both are converted relative to the plan and must be more than 1 apart by
        /// CalculateSegmentLength. For example, point 2 with reference point 1 at (0, 0) returns
        /// true for any location.
        /// </summary>
        public bool CheckDistance(Point location, int point = 1)
        {
            if (point == 1)
            {
                if (GeoReferentPoint2.X == 0 && GeoReferentPoint2.Y == 0)
                {
                    return true;
                }
                else
                {
                    var movePoint2 = Spatial2dFunction.ConvertLatLongToRefPointCoordinate(LocationPlanFigure, GeoReferentPoint2);

                    var movePoint1 = Spatial2dFunction.ConvertLatLongToRefPointCoordinate(LocationPlanFigure, location);

                    return Spatial2dFunction.CalculateSegmentLength(movePoint2, movePoint1) > 1;
                }
            }
            else
            {
                if (GeoReferentPoint1.X == 0 && GeoReferentPoint1.Y == 0)
                {
                    return true;
                }
                else
                {
                    var movePoint1 = Spatial2dFunction.ConvertLatLongToRefPointCoordinate(LocationPlanFigure, GeoReferentPoint1);

                    var movePoint2 = Spatial2dFunction.ConvertLatLongToRefPointCoordinate(LocationPlanFigure, location);

                    return Spatial2dFunction.CalculateSegmentLength(movePoint1, movePoint2) > 1;
                }
            }
        }

        /// <summary>
        /// Builds a new menu on every plan click and opens it at once; the menu is not kept, and
        /// its handlers act on the figure and position stored by MouseDown.
        /// </summary>
        private void SetMenuContext()
        {
            var selectMenu1 = new MenuItem() { Header = Resources.Select1st };
            var selectMenu2 = new MenuItem() { Header = Resources.Select2nd };
            var moveMenu = new MenuItem() { Header = Resources.MoveLocationPlan };

            selectMenu1.Click += Select1StClick;

            selectMenu2.Click += Select2NdClick;

            moveMenu.Click += MoveClick;

            var contextMenu = new ContextMenu();
            contextMenu.Items.Add(selectMenu1);
            contextMenu.Items.Add(selectMenu2);
            contextMenu.Items.Add(moveMenu);
            contextMenu.IsOpen = true;
        }

        private void Select1StClick(object sender, EventArgs e)
        {
            // Converts the stored canvas position to logical drawing coordinates before adding the
            // point.
            LocationPlanFigure.AddMovePoint1(Drawing.CoordinateSystem.ToLogical(movePointCoordinate));
            ShowSetCoordinate(Control.MousePosition, LocationPlanFigure.MovePoint1);
        }

        private void Select2NdClick(object sender, EventArgs e)
        {
            LocationPlanFigure.AddMovePoint2(Drawing.CoordinateSystem.ToLogical(movePointCoordinate));
            ShowSetCoordinate(Control.MousePosition, LocationPlanFigure.MovePoint2);
        }

        private void MoveClick(object sender, EventArgs e)
        {
            Move();
        }

        /// <summary>
        /// The dialog receives this behavior and the chosen point and is placed at the screen
        /// position; ShowDialog is modal, so this returns only after the dialog closes.
        /// </summary>
        private void ShowSetCoordinate(System.Drawing.Point position, MovePoint movingPoint)//1 or 2
        {
            var setMovePointLocationPlanCoordinateViewModel = new SetMovePointLocationPlanCoordinateViewModel(EventAggregator, this, movingPoint)
            {
                Top = position.Y,
                Left = position.X
            };
            windowManager.ShowDialog(setMovePointLocationPlanCoordinateViewModel);
        }

        private void HideMovePoint()
        {
            // Zeroing both points' latitude and longitude and both references makes CheckMoveState
            // fail and CheckDistance treat both references as unset until new coordinates are
            // entered.
            LocationPlanFigure.HideMovePoint();
            LocationPlanFigure.MovePoint1.Latitude = 0;
            LocationPlanFigure.MovePoint1.Longitude = 0;
            LocationPlanFigure.MovePoint2.Latitude = 0;
            LocationPlanFigure.MovePoint2.Longitude = 0;
            GeoReferentPoint1 = new Point(0, 0);
            GeoReferentPoint2 = new Point(0, 0);
        }

        /// <summary>
        /// A move needs both points to exist, be visible and be placed. Neither may have a
        /// latitude and longitude of 0, because all zeros counts as "no coordinates entered".
        /// </summary>
        private bool CheckMoveState()
        {
            return LocationPlanFigure.MovePoint1 != null
                && LocationPlanFigure.MovePoint2 != null
                && LocationPlanFigure.MovePoint1.Visible
                && LocationPlanFigure.MovePoint2.Visible
                && LocationPlanFigure.movePoint1Coordinate != null
                && LocationPlanFigure.movePoint2Coordinate != null
                && !(LocationPlanFigure.MovePoint1.Latitude == 0
            && LocationPlanFigure.MovePoint1.Longitude == 0)
            && !(LocationPlanFigure.MovePoint2.Latitude == 0
            && LocationPlanFigure.MovePoint2.Longitude == 0);
        }

        #endregion Mouse, Keyborad handler events
    }
}

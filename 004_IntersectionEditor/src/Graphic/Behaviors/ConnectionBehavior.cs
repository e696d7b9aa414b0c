/*
 * Handles input for editing lane connections. Pressing a connection selects it, and pressing one
 * of its control figures selects the connection and lets the control figure be dragged. Figures
 * mapped to another behavior type are handed off through a behavior-change message. Drags record
 * move actions straight to the drawing's action manager, since no transaction is opened on press,
 * and MouseUp only resets the drag state. Delete removes selected connections, Ctrl+A selects
 * every connection, and selection messages from the event aggregator are ignored while this class
 * itself is changing selection.
 */
using DynamicGeometry;
using IntersectionEditor.EventMessages;
using IntersectionEditor.Graphic.Actions;
using Caliburn.Micro;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Point = System.Windows.Point;
using System.Windows.Media;
using GuiLabs.Undo;
using IntersectionEditor.Graphic.Figures;
using Math = DynamicGeometry.Math;

namespace IntersectionEditor.Graphic.Behaviors
{
    [Export(typeof(ConnectionBehavior))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class ConnectionBehavior : Behavior, IHandle<TopoObjectSelectedEventMessage>
    {

        /// <summary>
        /// Set around each SetSelected call made here. While it is true, Handle drops incoming
        /// TopoObjectSelectedEventMessage instances.
        /// </summary>
        public bool isTriggeredByThis = false;
        #region public propertie
        public TopologyGraphic IntersectionGraphic { get; set; }
        public IEventAggregator EventAggregator { get; set; }
        #endregion

        #region private property
        protected Point oldCoordinates;
        protected Point coordinatesOnMouseDown;

        /// <summary>
        /// Filled by PrepareToMoveFigure only for a pressed control figure; MouseUp sets it back to
        /// null.
        /// </summary>
        protected HashSet<IMovable> moving = null;
        protected IFigure figureUnderMouse = null;
        private bool startedMoving = false;
        #endregion
        [ImportingConstructor]
        public ConnectionBehavior(IEventAggregator eventAggregator)
        {
            EventAggregator = eventAggregator;
            EventAggregator?.Subscribe(this);
        }

        public override string Name
        {
            get { return "Select"; }
        }

        public override FrameworkElement CreateIcon()
        {
            throw new System.NotImplementedException();
        }

        public override void MouseDown(object sender, MouseButtonEventArgs e)
        {
            coordinatesOnMouseDown = Coordinates(e);
            figureUnderMouse = Drawing.Figures.HitTest(coordinatesOnMouseDown);

            // A mapped type other than this behavior's own hands the press and sender to another
            // behavior, and nothing else happens here.
            if (figureUnderMouse != null && Helper.FigureSelectionHelper.IFigureTypeToBehaviorTypeDictionary.TryGetValue(figureUnderMouse.GetType(), out var behaviorType)
                && !behaviorType.Equals(BehaviorType.ConnectionBehavior))
            {
                //change behavior
                EventAggregator.PublishOnUIThread(new DynamicBehaviorChangeEventMessage(behaviorType, sender, e));
            }
            else
            {
                startedMoving = false;
                if (figureUnderMouse == null || !FigureTypeMatches(figureUnderMouse))
                {
                    // Clicking empty space or a non-connection figure clears the selection, unless
                    // Ctrl is held.
                    if (!IsCtrlPressed())
                        Helper.SelectDragHelper.DeselectAllFigures(Drawing);
                }
                else
                {
                    UpdateFigureSelection();
                    // A connection is only selected, never dragged, so its press leaves the move
                    // set untouched.
                    if (figureUnderMouse is ConnectionFigure)
                        return;
                    PrepareToMoveFigure(figureUnderMouse);
                }
            }
        }

        private void PrepareToMoveFigure(IFigure figureToMove)
        {
            if (figureToMove == null) return;
            moving = new HashSet<IMovable>();
            oldCoordinates = coordinatesOnMouseDown;
            List<IFigure> selectedFigureList;
            // Pressing an already selected control figure drags everything selected; otherwise
            // only the pressed figure moves.
            if (figureToMove.Selected)
            {
                selectedFigureList = Drawing.GetSelectedFigures().ToList();
            }
            else
            {
                if (!IsCtrlPressed() && !FigureTypeMatches(figureToMove))
                {
                    Helper.SelectDragHelper.DeselectAllFigures(Drawing);
                }
                selectedFigureList = new List<IFigure>();
                selectedFigureList.Add(figureToMove);
            }
            foreach (var item in selectedFigureList)
            {
                Helper.SelectDragHelper.FindMovableFigures(item, moving);
            }
        }

        private bool FigureTypeMatches(IFigure figure)
        {
            if (figure is ConnectionControlFigure || figure is ConnectionFigure)
                return true;
            return false;
        }

        public override void MouseMove(object sender, MouseEventArgs e)
        {
            var c = Coordinates(e);
            Point d = e.GetPosition(ParentCanvas);

            if (!startedMoving)
            {
                if (c == coordinatesOnMouseDown)
                {
                    return; // ignore minor moves on mouse down
                }

                // started moving
                startedMoving = true;
            }

            // Only a press on a control figure builds moving, so it may be null here. MouseUp
            // clears it, and so does a click on a curve.
            if (moving != null && !moving.IsEmpty())
            {
                // Each step moves by the offset from the last position; from (4, 4) to (5, 7) the
                // step is (1, 3).
                var diff = c.Minus(oldCoordinates);
                MoveFigureAction action = new Actions.MoveFigureAction(Drawing, moving, diff);
                Drawing.ActionManager.RecordAction(action);
            }

            oldCoordinates = Coordinates(e);
        }

        public override void MouseUp(object sender, MouseButtonEventArgs e)
        {
            // Nothing is committed or recomputed on release, and the next press starts from a
            // cleared state.
            startedMoving = false;
            moving = null;
        }

        public override void MouseWheel(object sender, MouseWheelEventArgs e)
        {
            base.MouseWheel(sender, e);
            Point p = e.GetPosition(ParentCanvas);

            EventAggregator.PublishOnUIThread(new ZoomEventMessage(p, 1d / Drawing.CoordinateSystem.UnitLength));
        }

        private void UpdateFigureSelection()
        {
            if (figureUnderMouse == null || !FigureTypeMatches(figureUnderMouse))
                return;
            var figure = figureUnderMouse as ITopologyFigure;

            // A control figure stands for its connection, which receives the selection. The
            // Selected flag read in the Ctrl branch is still the control figure's own.
            if ((figureUnderMouse as ConnectionControlFigure) != null)
            {
                figure = (figureUnderMouse as ConnectionControlFigure).ConnectionFigure;
            }
            // Without Ctrl, the connection is always selected with false as the second argument.
            // With Ctrl, a press toggles it, and the last figure in the selected list is selected
            // again with true.
            if (!IsCtrlPressed())
            {
                isTriggeredByThis = true;
                figure.TopoGraphic.SetSelected(true, false);
                isTriggeredByThis = false;
            }
            else
            {
                isTriggeredByThis = true;
                figure.TopoGraphic.SetSelected(!figureUnderMouse.Selected, true);
                List<IFigure> selectedFigureList = Drawing.GetSelectedFigures().ToList();
                if (selectedFigureList.Count >= 1) (selectedFigureList[selectedFigureList.Count - 1] as ITopologyFigure).TopoGraphic.SetSelected(true, true);
                isTriggeredByThis = false;
            }
        }

        public override void KeyDown(object sender, KeyEventArgs e)
        {
            var selFigures = Drawing.GetSelectedFigures();
            if (e.Key == Key.Delete && selFigures.NonEmpty())
            {
                RemoveSelectedFigures();
                e.Handled = true;
            }else if(e.Key == Key.A && IsCtrlPressed())
            {
                SelectAllFiguresOfPresentLayer();
                e.Handled = true;
            }
        }
        private void RemoveSelectedFigures()
        {
            var figureToRemoveList = Drawing.GetSelectedFigures().ToList();
            // Removal runs in a transaction committed here, so StopTransaction afterwards only
            // raises the completion event and re-enables figures.
            StartTransaction();
            RemoveManyFigures(figureToRemoveList);
            Transaction.Commit();
            Transaction = null;
            ConstructionComplete = true;
            Drawing.RaiseConstructionStepComplete(new DynamicGeometry.Drawing.ConstructionStepCompleteEventArgs { ConstructionComplete = true });
            StopTransaction();
        }

        private void RemoveManyFigures(List<IFigure> figureToRemoveList)
        {
            if (figureToRemoveList == null || figureToRemoveList.Count <= 0) return;
            // Only connection figures are removed; other selected figures stay.
            var connectionToRemoveList = figureToRemoveList.OfType<ConnectionFigure>().ToList();
            RemoveManyCurveConnections(connectionToRemoveList);
        }
        private void RemoveManyCurveConnections(List<ConnectionFigure> cntnToRemoveList)
        {
            if (cntnToRemoveList == null || cntnToRemoveList.Count <= 0) return;
            // Walks from the end. The lanes depending on a connection's first dependency are
            // listed, and the first of them removes the connection's graphic by action. A
            // connection with no such lane is skipped and stays.
            for (int i = cntnToRemoveList.Count - 1; i >= 0; i--)
            {
                var dependentsLanes = cntnToRemoveList[i].Dependencies[0].Dependents.OfType<LaneFigure>().ToList();
                if (dependentsLanes.Count <= 0) continue;
                dependentsLanes[0].TopoGraphic.RemoveChildByAction(cntnToRemoveList[i].TopoGraphic);
            }
        }
        private void SelectAllFiguresOfPresentLayer()
        {
            var soFigures = Drawing.Figures.OfType<ITopologyFigure>().ToList();
            foreach (var item in soFigures)
            {
                if (item.ObjectType == J2735.Models.ObjectType.Connection)
                {
                    isTriggeredByThis = true;
                    item.TopoGraphic.SetSelected(true, true);
                    isTriggeredByThis = false;
                }
            }
        }

        protected Transaction Transaction { get; set; }
        protected bool ConstructionComplete { get; set; }
        public void StartTransaction()
        {
            ConstructionComplete = true; // we should detect it when something enters this behavior;
            // Transaction.Create resolves to the static method of the GuiLabs.Undo type despite
            // the property of the same name.
            Transaction = Transaction.Create(Drawing.ActionManager);
        }
        public void StopTransaction()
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
            Drawing.RaiseConstructionStepComplete(new DynamicGeometry.Drawing.ConstructionStepCompleteEventArgs { ConstructionComplete = true });
            Drawing.Figures.EnableAll();
        }

        public void Handle(TopoObjectSelectedEventMessage message)
        {
            // Messages arriving while isTriggeredByThis is set are ignored, and all others go to
            // SupportHandle.
            if (isTriggeredByThis) return;
            this.SupportHandle(message);
        }
    }
}

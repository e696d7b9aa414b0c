/*
 * Handles input for editing approaches on the intersection drawing. A press selects an approach or
 * one of its control points, a drag records move actions, and releasing after a drag reassigns
 * lane ingress and egress approaches. A press on a figure mapped to another behavior type is
 * handed off through a behavior-change message. MouseDown opens a transaction on the drawing's
 * action manager, and MouseUp commits or closes it. The pressed figure, the press point and the
 * move set are shared by the mouse handlers, while Delete and Ctrl+A act on approaches only.
 */
using DynamicGeometry;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Point = System.Windows.Point;
using Math = DynamicGeometry.Math;
using Caliburn.Micro;
using GuiLabs.Undo;
using IntersectionEditor.Graphic.Actions;
using IntersectionEditor.EventMessages;
using IntersectionEditor.ViewModels.Data;
using System.ComponentModel.Design;
using IntersectionEditor.Graphic.Figures;
using Common.Actions;

namespace IntersectionEditor.Graphic.Behaviors
{
    [Export(typeof(ApproachBehavior))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class ApproachBehavior : Behavior
    {
        #region public propertie
        public TopologyGraphic IntersectionGraphic { get; set; }
        public IEventAggregator EventAggregator { get; set; }
        #endregion

        #region private property
        /// <summary>
        /// Last pointer position seen by MouseMove. Each move records only the offset from here, so
        /// the steps add up to the whole drag.
        /// </summary>
        protected Point oldCoordinates;
        protected Point coordinatesOnMouseDown;
        /// <summary>
        /// Filled by PrepareToMoveFigure; the set keeps a figure reached from several selected
        /// items from moving twice per step. It stays null when the press did not hit an approach
        /// figure.
        /// </summary>
        protected HashSet<IMovable> moving = null;
        protected IFigure figureUnderMouse = null;
        /// <summary>
        /// Stays false until the pointer leaves the exact press point, which is how MouseUp tells a
        /// click from a drag.
        /// </summary>
        private bool startedMoving = false;
        #endregion

        [ImportingConstructor]
        public ApproachBehavior(IEventAggregator eventAggregator)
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
           
            // A mapped type other than this behavior's own means another behavior owns the figure.
            // The press and its sender are forwarded in the message, and no transaction is
            // started.
            if (figureUnderMouse != null && Helper.FigureSelectionHelper.IFigureTypeToBehaviorTypeDictionary.TryGetValue(figureUnderMouse.GetType(), out var behaviorType)
                && !behaviorType.Equals(BehaviorType.ApproachBehavior))
            {
                //change behavior
                EventAggregator.PublishOnUIThread(new DynamicBehaviorChangeEventMessage(behaviorType, sender, e));
            }
            else
            {

                // Opened on every press this behavior keeps, so both branches of MouseUp have a
                // transaction to close.
                StartTransaction();
                startedMoving = false;

                if (figureUnderMouse == null || !FigureTypeMatches(figureUnderMouse))
                {
                    // Clicking empty space or a non-approach figure clears the selection, unless
                    // Ctrl is held.
                    if (!IsCtrlPressed())
                        Helper.SelectDragHelper.DeselectAllFigures(Drawing);
                }
                else
                {
                    UpdateFigureSelection(true);
                    PrepareToMoveFigure(figureUnderMouse);
                }
            }
        }

        private void PrepareToMoveFigure(IFigure figureToMove)
        {
            if (figureToMove == null) return;
            moving = new HashSet<IMovable>();
            oldCoordinates = coordinatesOnMouseDown;
            List<IFigure> selectedFigureList = Drawing.GetSelectedFigures().ToList();
            // A control point is dragged alone, so the rest of the selection stays put while one
            // vertex moves.
            if (figureToMove is ApproachControlPoint)
            {
                selectedFigureList = new List<IFigure>();
                selectedFigureList.Add(figureToMove);
            }
            else
            {
                if (!figureToMove.Selected)
                {
                    selectedFigureList.Add(figureToMove);
                }
            }
            foreach (var item in selectedFigureList)
            {
                Helper.SelectDragHelper.FindMovableFigures(item, moving);
            }
        }

        private bool FigureTypeMatches(IFigure figure)
        {
            if (figure is ApproachFigure || figure is ApproachControlPoint)
                return true;
            return false;
        }

        public override void MouseMove(object sender, MouseEventArgs e)
        {
            var c = Coordinates(e);

            if (!startedMoving)
            {
                if (c == coordinatesOnMouseDown)
                {
                    return; // ignore minor moves on mouse down
                }

                // started moving
                startedMoving = true;
            }

            // moving is built in PrepareToMoveFigure and stays null when no press reached it.
            if (moving != null && !moving.IsEmpty())
            {
                // Example: with oldCoordinates (10, 10) and the pointer at (12, 11), the step is
                // (2, 1). oldCoordinates then becomes (12, 11).
                var diff = c.Minus(oldCoordinates);

                MoveFigureAction action = new Actions.MoveFigureAction(Drawing, moving, diff);

                Drawing.ActionManager.RecordAction(action);
            }

            oldCoordinates = Coordinates(e);
        }

        public override void MouseUp(object sender, MouseButtonEventArgs e)
        { 
            Point coordinates = Coordinates(e);
            // A release at the press point with no drag counts as a click: it finishes the
            // selection and closes the transaction without touching lanes.
            if (coordinates == coordinatesOnMouseDown && !startedMoving)
            {
                UpdateFigureSelection(false);
                StopTransaction();
                startedMoving = false;
                moving = null;
            }
            else
            {
                // After a drag, every lane is checked against every approach. A lane's first
                // dependency is read as its node, and when that node lies inside an approach
                // polygon the ingress approach becomes that approach's ID if IngressPath is set,
                // or else keeps its value; egress works the same way. Example: IngressPath true,
                // EgressPath false, current values 3 and 5, node inside approach 7: the recorded
                // values are 7 and 5.
                List<ChangePropertyAction> reactions = new List<ChangePropertyAction>();
                foreach (LaneFigure lFig in Drawing.Figures.OfType<LaneFigure>().ToList())
                {
                    NodeFigure nodeFigure = lFig.Dependencies[0] as NodeFigure;

                    foreach (ApproachFigure apprFig in Drawing.Figures.OfType<ApproachFigure>().ToList())
                    {
                        GenericLaneViewModel laneVM = (lFig.TopoGraphic.DataContext as GenericLaneViewModel);
                        if (Math.IsPointInPolygon(apprFig.VertexCoordinates, new Point(nodeFigure.X, nodeFigure.Y)))
                        {
                            ApproachViewModel appVM = (apprFig.TopoGraphic.DataContext as ApproachViewModel);
                            byte ingressApproach = laneVM.IngressPath ? appVM.ApproachID : laneVM.IngressApproach;
                            byte egressApproach = laneVM.EgressPath ? appVM.ApproachID : laneVM.EgressApproach;
                            reactions.Add(new ChangePropertyAction(laneVM, laneVM.GetType().GetProperty(nameof(GenericLaneViewModel.IngressApproach)), ingressApproach));
                            reactions.Add(new ChangePropertyAction(laneVM, laneVM.GetType().GetProperty(nameof(GenericLaneViewModel.EgressApproach)), egressApproach));
                        }
                    }
                }

                //Execute action after iteration 
                foreach (var action in reactions)
                    Drawing.ActionManager.RecordAction(action);

                // The moves and lane changes are committed in the transaction opened on press, and
                // the reference is dropped. StopTransaction below then only raises the completion
                // event and re-enables figures.
                if (Transaction != null)
                    Transaction.Commit();
                Transaction = null;

                ConstructionComplete = true;
                Drawing.RaiseConstructionStepComplete(new Drawing.ConstructionStepCompleteEventArgs { ConstructionComplete = true });
                StopTransaction();
                startedMoving = false;
                moving = null;
            }
        }

        public override void MouseWheel(object sender, MouseWheelEventArgs e)
        {
            base.MouseWheel(sender, e);
            // Publishes the cursor position on the canvas and the reciprocal of the unit length;
            // with UnitLength 20 the value sent is 0.05.
            Point p = e.GetPosition(ParentCanvas);

            EventAggregator.PublishOnUIThread(new ZoomEventMessage(p, 1d / Drawing.CoordinateSystem.UnitLength));
        }

        private void UpdateFigureSelection(bool isMouseDown)
        {
            if (figureUnderMouse == null || !FigureTypeMatches(figureUnderMouse))
                return;

            var figure = figureUnderMouse as ITopologyFigure;

            // A control point stands for its approach: the first figure depending on it receives
            // the selection, and on press everything else is deselected first. The Selected flag
            // read below is still the control point's own.
            if((figureUnderMouse as ApproachControlPoint) != null)
            {
                if(isMouseDown)
                    Helper.SelectDragHelper.DeselectAllFigures(Drawing);
                figure = (figureUnderMouse as ApproachControlPoint).Dependents[0] as ITopologyFigure;
            }
            // Without Ctrl the target is always selected; only a press on an already selected
            // figure passes true as the second argument.
            if (!IsCtrlPressed())
            {
                if (figureUnderMouse.Selected && isMouseDown)
                    figure.TopoGraphic.SetSelected(true, true);
                else
                    figure.TopoGraphic.SetSelected(true, false);
            }
            else
            {
                // With Ctrl, a press toggles the target. On both press and release, the last
                // figure in the selected list is then selected again with true.
                if (isMouseDown)
                    figure.TopoGraphic.SetSelected(!figureUnderMouse.Selected, true);
                List<IFigure> selectedFigureList = Drawing.GetSelectedFigures().ToList();
                if (selectedFigureList.Count >= 1) (selectedFigureList[selectedFigureList.Count - 1] as ITopologyFigure).TopoGraphic.SetSelected(true, true);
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
        /// <summary>
        /// Snapshots the selection, then removes it inside its own transaction committed before
        /// StopTransaction.
        /// </summary>
        private void RemoveSelectedFigures()
        {
            var figureToRemoveList = Drawing.GetSelectedFigures().ToList();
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
            // Only approach figures are removed, and others stay. IntersectionGraphic must be
            // assigned, since each approach graphic is removed through it.
            var ApproachFigureToRemoveList = figureToRemoveList.OfType<ApproachFigure>().ToList();
            RemoveManyApproaches(ApproachFigureToRemoveList);
        }

        private void RemoveManyApproaches(List<ApproachFigure> apprToRemoveList)
        {
            if (apprToRemoveList == null || apprToRemoveList.Count <= 0) return;
            for (int i = apprToRemoveList.Count - 1; i >= 0; i--)
            {
                apprToRemoveList[i].Selected = false;
                ApproachGraphic apprGraph = apprToRemoveList[i].TopoGraphic as ApproachGraphic;
                IntersectionGraphic.RemoveChildByAction(apprGraph);
            }
        }
        private void SelectAllFiguresOfPresentLayer()
        {
            var soFigures = Drawing.Figures.OfType<ITopologyFigure>().ToList();
            foreach (var item in soFigures)
            {
                // Ctrl+A selects only approaches.
                if (item.ObjectType == J2735.Models.ObjectType.Approach)
                {
                    item.TopoGraphic.SetSelected(true, true);
                }
            }
        }

        protected Transaction Transaction { get; set; }
        protected bool ConstructionComplete { get; set; }
        /// <summary>
        /// Transaction.Create resolves to the static method of the GuiLabs.Undo type despite the
        /// property's name. ConstructionComplete is set first, so StopTransaction disposes rather
        /// than rolls back.
        /// </summary>
        public void StartTransaction()
        {
            ConstructionComplete = true; // we should detect it when something enters this behavior;
            Transaction = Transaction.Create(Drawing.ActionManager);
        }
        /// <summary>
        /// With no open transaction it only raises the completion event and re-enables all figures,
        /// which MouseUp and RemoveSelectedFigures rely on after committing.
        /// </summary>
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
    }

}

/*
 * Lets the user draw a lane as a polyline of new node figures, then turns the finished polyline
 * into a lane figure and a lane graphic under ParentGraphic. The first MouseDown opens a
 * transaction and requires a reference point in the drawing. Each accepted click creates a node
 * with the topology's lane width in AddDependency. A right click with enough points finishes
 * through AddFiguresAndRestart, which assigns a lane ID, derives approaches from the first node's
 * position, commits and selects the new lane. IsDrawing decides whether a right click finishes a
 * lane or switches to pan and zoom.
 */
using Caliburn.Micro;
using DynamicGeometry;
using IntersectionEditor.Graphic.Figures;
using IntersectionEditor.ViewModels;
using IntersectionEditor.ViewModels.Data;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using IntersectionEditor.EventMessages;
using Transaction = GuiLabs.Undo.Transaction;

namespace IntersectionEditor.Graphic.Behaviors.Drawers
{
    [Export(typeof(LaneDrawer))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class LaneDrawer : PolylineCreator
    {
        /// <summary>
        /// When set, the new lane's ID label is made invisible after the lane is added.
        /// </summary>
        public bool isLaneIDHidden = false;
        /// <summary>
        /// True from the first click of a lane until it is finished, discarded or the tool stops.
        /// </summary>
        public bool IsDrawing { get; set; }

        /// <summary>
        /// Receives new lanes. Its DataContext supplies the lane width and the default lane ID, so
        /// it must be set before drawing.
        /// </summary>
        public TopologyGraphic ParentGraphic { get; set; }

        public IEventAggregator EventAggregator { get; set; }
        /// <summary>
        /// Passed to the figure and graphic factories together with DrawEgrLane to choose the kind
        /// of lane drawn.
        /// </summary>
        public bool DrawIgrLane { get; set; }
        public bool DrawEgrLane { get; set; }


        [ImportingConstructor]
        public LaneDrawer(IEventAggregator eventAggregator)
        {
            // A lane needs at least two nodes; this count also gates the preview results in
            // CanCreateTempResults.
            FoundDependenciesMinimum = 2;
            EventAggregator = eventAggregator;
            if (EventAggregator != null)
            {
                EventAggregator.Subscribe(this);
            }
        }

        public override string Name { get { return "Lane"; } }

        public override string HintText { get { return "Click points to construct a lane. Double click or right click to finish."; } }

        public override Canvas ParentCanvas
        {
            get
            {
                return base.ParentCanvas;
            }
            set
            {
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

        protected override bool CanCreateTempResults()
        {
            return FoundDependencies.Count >= FoundDependenciesMinimum;
        }

        protected override IEnumerable<IFigure> CreateFigures()
        {
            yield return TopologyFigureFactory.CreateLaneFigure(Drawing, FoundDependencies, DrawIgrLane, DrawEgrLane);
        }

        public override void MouseDown(object sender, MouseButtonEventArgs e)
        {
            ParentCanvas.Focus();
            // A null Transaction marks the first click of a new lane.
            if (Transaction == null) StartDrawing();
            List<RefPointFigure> refPointFigures = Drawing.Figures.OfType<RefPointFigure>().ToList();
            bool isReferencePointCreated = refPointFigures.Count > 0;
            // Nodes can be placed only after the drawing contains a reference point; otherwise an
            // error is shown.
            if (isReferencePointCreated)
            {
                base.MouseDown(sender, e);

            }
            else
            {
                Common.Utilities.MessageBoxUtility.ShowError(Common.Properties.Resources.ReferencePointIsRequired);
            }
        }

        public override void MouseWheel(object sender, MouseWheelEventArgs e)
        {
            base.MouseWheel(sender, e);
            Point coordinates = e.GetPosition(ParentCanvas);
            EventAggregator.PublishOnUIThread(new ZoomEventMessage(coordinates, 1 / Drawing.CoordinateSystem.UnitLength));
        }
        public override void RightMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Outside a lane construction, a right click hands control to the pan/zoom behaviour.
            if (!IsDrawing)
            {
                EventAggregator.PublishOnUIThread(new SwitchToPanZoomBehaviorEventMessage(sender, e));
            }
            else
            {
                // The lane is kept only with more than FoundDependenciesMinimum found
                // dependencies; otherwise the partial lane is discarded. The intermediate figure
                // and the temporary point are removed first so they are not part of the lane.
                if (FoundDependencies.Count > FoundDependenciesMinimum)
                {
                    RemoveIntermediateFigureIfNecessary();
                    RemoveTempPointIfNecessary();
                    AddFiguresAndRestart();
                }
                else
                {

                    Restart();
                }
                IsDrawing = false;
            }
        }

        public override void Started()
        {
            // The tool starts idle with nothing collected; StartDrawing prepares the rest on the
            // first click.
            ConstructionComplete = true;
            FoundDependencies.Clear();
        }

        protected override void AddDependency(Point coordinates)
        {
            IFigure underMouse = null;
            // A click that hits the next-to-last found dependency is refused with an overlap
            // message and adds nothing.
            if (FoundDependencies.Count >= 2 && FoundDependencies[FoundDependencies.Count - 2].HitTest(coordinates) != null)
            {
                Common.Utilities.MessageBoxUtility.ShowInfo(Common.Properties.Resources.MessageNodeIsOverlap, Common.Properties.Resources.IntersectionEditorName);
            }
            else
            {
                if (GetExpectedDependencyType() != null)
                {
                    // Every accepted click creates a new node instead of reusing one under the
                    // cursor, sized by the topology's lane width.
                    var topologyViewModel = ParentGraphic.DataContext as AbstractTopologyViewModel;
                    double laneWidth = topologyViewModel.LaneWidth;
                    underMouse = TopologyFigureFactory.CreateNodeFigure(Drawing, coordinates, laneWidth);
                    DynamicGeometry.Actions.Add(Drawing, underMouse);
                }

                Drawing.RaiseConstructionStepStarted();
                RemoveIntermediateFigureIfNecessary();
                RemoveTempResultsIfNecessary();

                if (TempPoint != null)
                {
                    if (underMouse == null) throw new NullReferenceException("How come underMouse is null at this point?");
                    TempPoint.SubstituteWith(underMouse);
                    RemoveTempPointIfNecessary();
                }

                if (GetExpectedDependencyType() != null)
                {
                    AddFoundDependency(underMouse);
                }

                if (GetExpectedDependencyType() != null)
                {
                    if (ExpectingAPoint())
                    {
                        CreateTempPoint(coordinates);
                        if (CanCreateTempResults())
                        {
                            CreateTempResults();
                        }
                        else
                        {
                            AddIntermediateFigureIfNecessary();
                        }
                    }
                    AdvertiseNextDependency();
                }
                else
                {
                    AddFiguresAndRestart();
                }

            }

        }

        protected override void AddFiguresAndRestart()
        {
            RemoveTempResultsIfNecessary();

            // Nothing is built unless the parent graphic's data context is a topology view model,
            // which supplies the default lane ID.
            if (!(ParentGraphic.DataContext is AbstractTopologyViewModel intersectionViewModel)) return;

            NodeFigure ingressNode = FoundDependencies[0] as NodeFigure;
            byte defaultNewLaneID = intersectionViewModel.DefaultNewLaneID;

            LaneFigure laneFigure = TopologyFigureFactory.CreateLaneFigure(Drawing, FoundDependencies, DrawIgrLane, DrawEgrLane, defaultNewLaneID);

            var laneGraphic = TopologyGraphicFactory.CreateLaneGraphic(
                Drawing as Map2xDrawing,
                laneFigure,
                ParentGraphic,
                DrawIgrLane,
                DrawEgrLane
            );

            //Automatically set the ingress approach of the new ingress lane and the egress approach of the new egress lane.
            //If the new created lane lies within an existing Approach, set the its ingress approach/egress approach with current Approach ID  
            foreach (var approachFigure in Drawing.Figures.OfType<ApproachFigure>().ToList())
            {

                // For each approach whose polygon contains the first node, the lane takes that
                // approach ID as its ingress approach if it is an ingress path and as its egress
                // approach if it is an egress path; otherwise the field keeps its value. If
                // several approaches contain the node, the last one in figure order wins.
                if (DynamicGeometry.Math.IsPointInPolygon(approachFigure.VertexCoordinates, new Point(ingressNode.X, ingressNode.Y)))
                {
                    var approachViewModel = approachFigure.TopoGraphic.DataContext as ApproachViewModel;
                    var laneViewModel = laneGraphic.DataContext as GenericLaneViewModel;
                    laneViewModel.IngressApproach = laneViewModel.IngressPath ? approachViewModel.ApproachID : laneViewModel.IngressApproach;
                    laneViewModel.EgressApproach = laneViewModel.EgressPath ? approachViewModel.ApproachID : laneViewModel.EgressApproach;
                }
            }

            // Links the lane ID label to the lane's view model.
            laneFigure.VisualizedLaneID.GenericLaneViewModel = laneGraphic.DataContext as GenericLaneViewModel;

            ParentGraphic.AddChildByAction(laneGraphic);

            // Label visibility is applied after the lane graphic has been added.
            laneFigure.VisualizedLaneID.SetVisible(!isLaneIDHidden);
            // Commits every node and the lane as one transaction; clearing it lets the next click
            // start a new lane.
            Transaction.Commit();
            Transaction = null;
            ConstructionComplete = true;
            Drawing.RaiseConstructionStepComplete(new DynamicGeometry.Drawing.ConstructionStepCompleteEventArgs() { ConstructionComplete = true });
            
            Restart();
            // The new lane is selected after the construction state has been reset.
            laneGraphic.SetSelected(true, false);
        }

        public override void KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                // Escape discards the collected nodes, and is marked handled even when nothing was
                // collected.
                if (!FoundDependencies.IsEmpty())
                {
                    Restart();
                }
                e.Handled = true;
            }
        }

        protected override void OnGotFocus(object sender, RoutedEventArgs e)
        {
            Mouse.OverrideCursor = UIStyle.Cursors.AddItemCursor;
        }

        protected virtual void OnLostFocus(object sender, RoutedEventArgs e)
        {
            Mouse.OverrideCursor = null;
            Stopping();
        }

        /// <summary>
        /// Opens the transaction for one lane and resets the expected and found dependencies.
        /// </summary>
        private void StartDrawing()
        {
            IsDrawing = true;
            Transaction = Transaction.Create(Drawing.ActionManager);
            ExpectedDependencies = InitExpectedDependencies();
            FoundDependencies.Clear();
        }

        public override void Stopping()
        {
            // Clearing IsDrawing makes a later right click switch to pan/zoom instead of finishing
            // a lane.
            IsDrawing = false;
            base.Stopping();
        }
    }
}

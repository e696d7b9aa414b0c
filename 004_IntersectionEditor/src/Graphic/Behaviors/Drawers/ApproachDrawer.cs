/*
 * Lets the user draw an approach polygon by clicking points on the map canvas, then adds it to the
 * parent topology graphic. Clicks arrive through MouseDown, which opens the drawer's Transaction
 * on the first click and passes clicks on only while a reference point figure exists; Click then
 * sends each point to AddDependency. Each click where a point is expected creates an approach
 * control point. After the fourth point, AddFiguresAndRestart builds the approach figure and
 * graphic, reassigns lanes whose start node falls inside it, and commits. Escape and right click
 * restart the construction, while losing focus or the mouse calls Stopping.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Linq;
using System.Collections.Generic;
using GuiLabs.Undo;
using Common.Properties;
using Common.Utilities;
using Caliburn.Micro;
using DynamicGeometry;
using System.ComponentModel.Composition;
using IntersectionEditor.Graphic.Figures;
using J2735;
using IntersectionEditor.ViewModels.Data;
using Common.Actions;

namespace IntersectionEditor.Graphic.Behaviors.Drawers
{
    /// <summary>
    /// Draws a filled polygon (approach)
    /// </summary>
    [Export(typeof(ApproachDrawer))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class ApproachDrawer : PolygonCreator
    {
        #region properties

        /// <summary>
        /// Topology graphic that receives the finished approach as a child; its DataContext must be
        /// an AbstractTopologyViewModel, or AddFiguresAndRestart returns without adding anything.
        /// </summary>
        public TopologyGraphic ParentGraphic { get; set; }

        /// <summary>
        /// Target of the zoom messages sent from MouseWheel; the constructor subscribes it only
        /// when one is supplied.
        /// </summary>
        public IEventAggregator EventAggregator { get; set; }

        #endregion properties

        #region constructors

        [ImportingConstructor]
        public ApproachDrawer(IEventAggregator eventAggregator)
        {
            // Three points are the least that form a polygon, so previews through
            // CreateTempResults start only once three dependencies are found.
            FoundDependenciesMinimum = 3;
            EventAggregator = eventAggregator;
            EventAggregator?.Subscribe(this);
        }

        #endregion constructors

        #region methods

        public override Canvas ParentCanvas
        {
            get { return base.ParentCanvas; }
            // Handlers are detached from the old canvas before the swap and attached to the new
            // one, so only the current canvas drives this drawer.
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
                    // MouseLeave shares OnLostFocus, so moving the pointer off the canvas stops
                    // the drawer just as a focus loss does.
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
            yield return TopologyFigureFactory.CreateApproachFigure(Drawing, FoundDependencies);
        }

        /// <summary>
        /// underMouse is set only by creating an approach control point, so each accepted click
        /// adds a fresh vertex rather than reusing an existing figure.
        /// </summary>
        protected override void AddDependency(Point coordinates)
        {
            IFigure underMouse = null;
            if (GetExpectedDependencyType() != null)
            {
                if (underMouse != null)
                {
                    if (FoundDependencies.Contains(underMouse) && !CanReuseDependency)
                    {
                        return;
                    }
                }
                else
                {
                    if (ExpectingAPoint())
                    {
                        //user clicked on an empty spot. Create free point, but only if it's used in the construction
                        underMouse = TopologyFigureFactory.CreateApproachControlPoint(Drawing, coordinates);
                        // Added through DynamicGeometry.Actions, so the point enters the drawing
                        // by way of the drawing's action manager.
                        DynamicGeometry.Actions.Add(Drawing, underMouse);
                    }
                }
            }
            Drawing.RaiseConstructionStepStarted();
            RemoveIntermediateFigureIfNecessary();
            RemoveTempResultsIfNecessary();

            // The temp point that followed the cursor is swapped for the real point, so figures
            // built on it attach to the clicked vertex; the exception covers the case where there
            // is no clicked figure to substitute.
            if (TempPoint != null)
            {
                if (underMouse == null)
                    throw new NullReferenceException("How come underMouse is null at this point?");
                TempPoint.SubstituteWith(underMouse);
                RemoveTempPointIfNecessary();
            }

            if (GetExpectedDependencyType() != null)
            {
                AddFoundDependency(underMouse);
            }

            // The count already includes the point just added, so the fourth click takes the else
            // branch and finishes. Clicks one to three each add a vertex and a temp point, with a
            // polygon preview from the third on. When no further dependency is expected,
            // construction also finishes through AddFiguresAndRestart.
            if (FoundDependencies.Count < 4)
            {
                if (GetExpectedDependencyType() != null)
                {
                    if (ExpectingAPoint())
                    {
                        CreateTempPoint(coordinates);
                        if (CanCreateTempResults())
                            CreateTempResults();
                        else
                            AddIntermediateFigureIfNecessary();
                    }
                    AdvertiseNextDependency();
                }
                else
                {
                    AddFiguresAndRestart();
                }
            }
            else
            {
                RemoveIntermediateFigureIfNecessary();
                RemoveTempPointIfNecessary();
                AddFiguresAndRestart();
            }
        }

        protected override void AddFiguresAndRestart()
        {
            RemoveTempResultsIfNecessary();
            // Without a topology view model the method returns here, before the figure is built,
            // the Transaction is committed or the state is reset.
            var topologyViewModel = ParentGraphic.DataContext as AbstractTopologyViewModel;
            if (topologyViewModel == null)
                return;

            var newApproachFigure = TopologyFigureFactory.CreateApproachFigure(Drawing, FoundDependencies);
            var newApproachGraphic = TopologyGraphicFactory.CreateApproachGraphic(Drawing as Map2xDrawing, newApproachFigure,
                ParentGraphic);

            var actions = new List<ChangePropertyAction>();

            // Check if there are any existing lane paths within the new approach geometry
            var lanePaths = Drawing.Figures.OfType<LaneFigure>().ToList();
            foreach (var lanePath in lanePaths)
            {
                var lanePathStartPoint = lanePath.Dependencies[0] as NodeFigure;
                var laneViewModel = lanePath.TopoGraphic.DataContext as GenericLaneViewModel;
                if (DynamicGeometry.Math.IsPointInPolygon(newApproachFigure.VertexCoordinates, new Point(lanePathStartPoint.X, lanePathStartPoint.Y)) &&
                    !laneViewModel.IsPedestrianTraffic)
                {
                    var newApproachViewModel = newApproachFigure.TopoGraphic.DataContext as ApproachViewModel;
                    var ingressApproach = (laneViewModel.IngressPath) ? newApproachViewModel.ApproachID : laneViewModel.IngressApproach;
                    var egressApproach = (laneViewModel.EgressPath) ? newApproachViewModel.ApproachID : laneViewModel.EgressApproach;
                    // The properties are found by name through reflection, so renaming
                    // IngressApproach or EgressApproach would make GetProperty return null here.
                    actions.Add(new ChangePropertyAction(laneViewModel, laneViewModel.GetType().GetProperty("IngressApproach"), ingressApproach));
                    actions.Add(new ChangePropertyAction(laneViewModel, laneViewModel.GetType().GetProperty("EgressApproach"), egressApproach));
                }
            }

            // The lane changes and the new child are recorded in one ActionManager transaction, so
            // they form a single undoable step.
            using (Drawing.ActionManager.CreateTransaction())
            {
                foreach (var action in actions)
                    Drawing.ActionManager.RecordAction(action);

                ParentGraphic.AddChildByAction(newApproachGraphic);
            }
            
            // The drawer's own Transaction, opened in StartDrawing, is committed and cleared so
            // that the next MouseDown opens a fresh one.
            Transaction.Commit();
            Transaction = null;
            ConstructionComplete = true;
            Drawing.RaiseConstructionStepComplete(new Drawing.ConstructionStepCompleteEventArgs { ConstructionComplete = true });
            Restart();

            // Selection is done last, after Restart has reset the drawer's state.
            newApproachGraphic.SetSelected(true);
        }

        #endregion methods

        #region event handling

        public override void KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                // Escape restarts only when points have been placed, but it is marked handled
                // either way, so later handlers along the route skip it.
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

        public override void MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Focusing the canvas can raise OnGotFocus, which sets the add-item cursor.
            ParentCanvas.Focus();

            // The Transaction is opened on the first click of a construction, before the
            // reference-point check, so it exists even when that click is refused.
            if (Transaction == null)
                StartDrawing();
            var referencePoints = Drawing.Figures.OfType<RefPointFigure>().ToList();

            var referencePointsExist = referencePoints.Count > 0;
            // Approaches can be drawn only once at least one RefPointFigure is on the drawing;
            // otherwise the click shows an error and adds no point.
            if (referencePointsExist)
            {
                base.MouseDown(sender, e);
            }
            else
            {
                MessageBoxUtility.ShowError(Resources.ReferencePointIsRequired);
            }
        }

        public override void MouseWheel(object sender, MouseWheelEventArgs e)
        {
            base.MouseWheel(sender, e);
            Point p = e.GetPosition(ParentCanvas);
            // The zoom message carries the cursor position and the inverse of the unit length; a
            // UnitLength of 4 gives 0.25.
            EventAggregator.PublishOnUIThread(new EventMessages.ZoomEventMessage(p, 1 / Drawing.CoordinateSystem.UnitLength));
        }

        public override void RightMouseDown(object sender, MouseButtonEventArgs e)
        {
            Restart();
        }

        protected override void Click(Point coordinates)
        {
            AddDependency(coordinates);
        }

        #endregion event handling

        #region helper

        /// <summary>
        /// Starting the behavior marks construction complete and clears found points, so no
        /// half-built approach carries over.
        /// </summary>
        public override void Started()
        {
            ConstructionComplete = true;
            FoundDependencies.Clear();
        }

        /// <summary>
        /// Expected dependencies are rebuilt and found points cleared each time a Transaction
        /// opens.
        /// </summary>
        private void StartDrawing()
        {
            Transaction = Transaction.Create(Drawing.ActionManager, false);
            ExpectedDependencies = InitExpectedDependencies();
            FoundDependencies.Clear();
        }
        #endregion helper

    }
}

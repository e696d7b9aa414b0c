/*
 * Lets the user draw a curved connection between two lanes by clicking on the map, and records the
 * connection figure, its curve control figure and its graphic in one undoable transaction.
 * MouseDown opens the transaction if needed, requires at least two lanes and passes each click
 * through Click into AddDependency, which checks the click according to the static dependencyNo
 * counter. A node hit as the second point switches to two-click mode, and
 * AddFiguresAndRestart2ClickMode builds the connection at once. Otherwise the second click
 * supplies both middle points and the final click leads to AddFiguresAndRestart. Both builders
 * attach the connection graphic under the ingress lane's graphic, commit and restart.
 */
using Caliburn.Micro;
using Common.Properties;
using Common.Utilities;
using DynamicGeometry;
using GuiLabs.Undo;
using IntersectionEditor.EventMessages;
using IntersectionEditor.Graphic.Figures;
using IntersectionEditor.ViewModels.Data;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using IntersectionEditor.ViewModels;

namespace IntersectionEditor.Graphic.Behaviors.Drawers
{
    [Export(typeof(ConnectionDrawer))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class ConnectionDrawer : BezierCreator,
                                    IHandle<TopoObjectSelectedEventMessage>
    {
        /// <summary>
        /// Click counter for the current construction: 0 before the start node, 1 before the second
        /// click, and so on. Because it is static, one value is shared by every ConnectionDrawer
        /// instance even though each export is non-shared. StartDrawing resets it to 0.
        /// </summary>
        protected static int dependencyNo;
        /// <summary>
        /// Built from curveControlFigure when the connection is finished; its two points replace
        /// the middle dependencies of the connection.
        /// </summary>
        protected ConnectionControlPointPair curveControlPointPair;
        /// <summary>
        /// Figure at the curve's control position; it is linked both ways to the finished
        /// connection figure and to its view model.
        /// </summary>
        protected ConnectionControlFigure curveControlFigure;
        public IEventAggregator EventAggregator { get; set; }

        /// <summary>
        /// Set when the second click lands on a node, so the connection is built from the start and
        /// end nodes only, with a generated control point.
        /// </summary>
        protected bool twoClickMode = false;
        [ImportingConstructor]
        public ConnectionDrawer(IEventAggregator eventAggregator)
        {
            EventAggregator = eventAggregator;
            // Subscribing lets Handle receive TopoObjectSelectedEventMessage; without an
            // aggregator no selection messages arrive.
            if (EventAggregator != null)
            {
                EventAggregator.Subscribe(this);
            }
        }

        public override string Name { get { return "Curve connection"; } }

        public override string HintText { get { return "Click four points to draw a curve connection."; } }

        public override Canvas ParentCanvas
        {
            get
            {
                return base.ParentCanvas;
            }
            set
            {
                // Handlers are detached from the old canvas before the new one is set, so swapping
                // canvases neither leaves old subscriptions behind nor doubles them. Losing focus
                // and the mouse leaving the canvas both run OnLostFocus, which stops the tool.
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

        public override void MouseDown(object sender, MouseButtonEventArgs e)
        {
            ParentCanvas.Focus();
            // Transaction is null between constructions because it is cleared after each commit,
            // so the first click of a new connection opens a transaction and resets the counter.
            if (Transaction == null) StartDrawing();
            List<LaneFigure> laneFigures = Drawing.Figures.OfType<LaneFigure>().ToList();
            // A connection joins two lanes, so the click is refused with a message while the
            // drawing holds fewer than two lane figures.
            if (laneFigures.Count < 2)
            {
                Common.Utilities.MessageBoxUtility.ShowInfo(Common.Properties.Resources.MessageCannotCreateConnectionLessThanTwoLane, Common.Properties.Resources.IntersectionEditorName);
                return;
            }

            IsMouseButtonDown = true;
            
            Point coordinates = Coordinates(e);
            coordinates = AdjustCurrentCoordinates(coordinates);

            MouseDownCoordinates = coordinates;
            // The adjusted coordinates become the dependency position, while these unadjusted ones
            // are kept for finding the figure under the cursor in AddDependency.
            ClickedUnconstrainedCoordinates = Coordinates(e, false, false, false);
            Click(MouseDownCoordinates);

            // After an accepted second click that did not switch to two-click mode, dependencyNo
            // is 2, so the same point is clicked again to supply the third dependency, and the
            // curve control figure is placed there. For example, the start node click leaves 1, a
            // click on free space leaves 2 and the repeated click leaves 3, so the user's next
            // click is taken as the end node.
            if (dependencyNo == 2 && twoClickMode == false)
            {
                Click(MouseDownCoordinates);
                
                //Draw curveControlFigure;
                curveControlFigure = TopologyFigureFactory.CreateConnectionControlFigure(Drawing, MouseDownCoordinates);
                DynamicGeometry.Actions.Add(Drawing, curveControlFigure);   
            }
        }

        public override void MouseWheel(object sender, MouseWheelEventArgs e)
        {
            base.MouseWheel(sender, e);
            Point coordinates = e.GetPosition(ParentCanvas);
            // Publishes a zoom request centred on the cursor, with the reciprocal of the current
            // unit length as its value.
            EventAggregator.PublishOnUIThread(new ZoomEventMessage(coordinates, 1 / Drawing.CoordinateSystem.UnitLength));
        }

        protected override void AddDependency(Point coordinates)
        {
            // Checks one click against dependencyNo, then either stores it as the next dependency
            // or, when the second click hits a node, finishes in two-click mode. A failed check
            // shows a message and returns before dependencyNo changes, so the user can retry the
            // same step.
            IFigure underMouse = null;
            //1. Clicking in drawing area
            if (GetExpectedDependencyType() != null)
            {
                //1.1 the 1st and the 4th click
                if (dependencyNo == 0 || dependencyNo == 3)
                {
                    // Uses the unadjusted coordinates, so the adjustment applied to
                    // MouseDownCoordinates does not change which figure is found.
                    underMouse = LookForExpectedDependencyUnderCursor(ClickedUnconstrainedCoordinates);

                    //1.1.1 click on empty area
                    if (underMouse == null)
                    {
                        Common.Utilities.MessageBoxUtility.ShowInfo(Common.Properties.Resources.MessageCannotCreateConnectionClickOnWrongPos, Common.Properties.Resources.IntersectionEditorName);
                        return;
                    }

                    //1.1.2 overlap lane
                    if (FoundDependencies.Contains(underMouse) && !CanReuseDependency)
                    {
                        Common.Utilities.MessageBoxUtility.ShowInfo(Common.Properties.Resources.MessageCannotCreateConnectionSameLane, Common.Properties.Resources.IntersectionEditorName);
                        return;
                    }

                    //1.1.3 overlap node
                    if (ExpectingAPoint())
                    {
                        if (!(underMouse is NodeFigure))
                        {
                            Common.Utilities.MessageBoxUtility.ShowInfo(Common.Properties.Resources.MessageCannotCreateConnectionClickOnWrongPos, Common.Properties.Resources.IntersectionEditorName);
                            return;
                        }

                        // The node must be the first dependency of the first lane that depends on
                        // it; a node that no lane depends on is ignored without a message.
                        List<LaneFigure> refLaneFigure = underMouse.Dependents.OfType<LaneFigure>().ToList();
                        if (refLaneFigure.Count > 0)
                        {
                            //the 1st click is on lane end; the 4th click is on lane start
                            if (underMouse != refLaneFigure[0].Dependencies[0])
                            {
                                Common.Utilities.MessageBoxUtility.ShowInfo(Common.Properties.Resources.MessageCannotCreateConnectionClickOnWrongPos, Common.Properties.Resources.IntersectionEditorName);
                                return;
                            }
                        }
                        else
                        {
                            return;
                        }
                    }
                }
                //1.2 the 2nd and the 3rd click 
                else
                {
                    // A middle point may reuse an existing node; any other hit, or no hit, becomes
                    // a new free point at the adjusted coordinates.
                    underMouse = LookForExpectedDependencyUnderCursor(ClickedUnconstrainedCoordinates);
                    if (!(underMouse is NodeFigure))
                    {
                        underMouse = Factory.CreateFreePoint(Drawing, coordinates);
                    }
                }
            }

            Drawing.RaiseConstructionStepStarted();
            RemoveIntermediateFigureIfNecessary();
            RemoveTempResultsIfNecessary();

            // The temporary point made after the previous click is substituted by the chosen
            // figure, so anything built on it now refers to the real dependency.
            if (TempPoint != null)
            {
                if (underMouse == null) throw new NullReferenceException("How come underMouse is null at this point?");
                TempPoint.SubstituteWith(underMouse);
                RemoveTempPointIfNecessary();

            }

            //switch to 2-Click mode
            if (dependencyNo == 1 && underMouse is NodeFigure)
            {
                if (FoundDependencies.Contains(underMouse))
                {
                    Common.Utilities.MessageBoxUtility.ShowInfo(Common.Properties.Resources.MessageCannotCreateConnectionSameLane, Common.Properties.Resources.IntersectionEditorName);
                    return;
                }
                else
                {
                    List<LaneFigure> refLaneFigure = underMouse.Dependents.OfType<LaneFigure>().ToList();
                    if (refLaneFigure.Count > 0)
                    {
                        //the 1st click is on lane end; the 4th click is on lane start
                        if (underMouse != refLaneFigure[0].Dependencies[0])
                        {
                            Common.Utilities.MessageBoxUtility.ShowInfo(Common.Properties.Resources.MessageCannotCreateConnectionClickOnWrongPos, Common.Properties.Resources.IntersectionEditorName);
                            return;
                        }
                        
                        FoundDependencies.Add(underMouse);
                        twoClickMode = true;
                        AddFiguresAndRestart2ClickMode(false);
                    }
                    else
                    {
                        return;
                    }
                }
            }
            else
            {
                // The counter moves before the dependency is stored, so in MouseDown a value of 2
                // means the second click has just been accepted.
                dependencyNo++;

                if (GetExpectedDependencyType() != null)
                {
                    AddFoundDependency(underMouse);
                }
                                

                // While more dependencies are expected, a temporary point and preview results are
                // prepared for the next click; once none are expected, the connection is built.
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
                    AddFiguresAndRestart(false);
                }
            }
        }
        
        /// <summary>
        /// Builds the connection in four-click mode. The control point pair is derived from
        /// curveControlFigure, and its two points overwrite dependencies 1 and 2, so the connection
        /// uses the pair's points rather than the clicked ones. The ingress lane is the first lane
        /// that depends on the start node; without one, the method returns before any connection is
        /// created.
        /// </summary>
        protected virtual void AddFiguresAndRestart(bool isPartialIntersectionConnection)
        {
            RemoveTempResultsIfNecessary();

            //end curve control figure
            curveControlPointPair = TopologyFigureFactory.CreateConnectionControlPointPair(Drawing, new ConnectionControlFigure[] { curveControlFigure });

            //Use modified curvePoints(curveControlPoint1 & curveControlPoint2) as Dependencies for connectorFigure.
            FoundDependencies[1] = curveControlPointPair.Point1;
            FoundDependencies[2] = curveControlPointPair.Point2;

            DynamicGeometry.Actions.Add(Drawing, curveControlPointPair);
            
            List<LaneFigure> ingressLanes = FoundDependencies[0].Dependents.OfType<LaneFigure>().ToList();
            if (ingressLanes.Count <= 0)
            {
                return;
            }
            LaneFigure ingressLane = ingressLanes[0];

            ConnectionFigure connectionFigure = TopologyFigureFactory.CreateConnectionFigure(Drawing, FoundDependencies, isPartialIntersectionConnection);
            ConnectionGraphic connectionGraphic = TopologyGraphicFactory.CreateConnectionGraphic(
               Drawing as Map2xDrawing,
               connectionFigure,
               isPartialIntersectionConnection
           );

            ConnectionViewModel connectionViewModel = connectionGraphic.DataContext as ConnectionViewModel;

            //connect controlFigures & figures by bidirectional links. 
            connectionFigure.ConnectionControlPointPair = curveControlPointPair;
            connectionFigure.ConnectionControlFigure = curveControlFigure;
            curveControlFigure.ConnectionFigure = connectionFigure;
            curveControlFigure.ConnectionViewModel = connectionViewModel;
            connectionViewModel.ControlPointX = curveControlFigure.X;
            connectionViewModel.ControlPointY = curveControlFigure.Y;

            // Makes the connection graphic a child of the ingress lane's graphic.
            ingressLane.TopoGraphic.AddChildByAction(connectionGraphic);

            // Trajectory points are saved before committing. Clearing Transaction afterwards makes
            // the next MouseDown start a new construction.
            connectionFigure.SaveConnectionTrajectoryPoints();
            Transaction.Commit();
            Transaction = null;
            ConstructionComplete = true;
            Drawing.RaiseConstructionStepComplete(new DynamicGeometry.Drawing.ConstructionStepCompleteEventArgs() { ConstructionComplete = true });

            Restart();
        }

        /// <summary>
        /// Builds a connection from the start and end nodes alone. The control figure sits at the
        /// midpoint of the two nodes, so nodes at (0, 0) and (10, 4) give (5, 2). The dependency
        /// list is the start node, pair Point1, pair Point2 and the end node. Both found
        /// dependencies are read as NodeFigure for their coordinates.
        /// </summary>
        protected virtual void AddFiguresAndRestart2ClickMode(bool isPartialIntersectionConnection)
        {
            RemoveTempResultsIfNecessary();
            List<IFigure> figures = new List<IFigure>();

            figures.Add(FoundDependencies[0]);

            List<LaneFigure> ingressLanes = figures[0].Dependents.OfType<LaneFigure>().ToList();
            if (ingressLanes.Count <= 0)
            {
                return;
            }

            LaneFigure ingressLane = ingressLanes[0];

            //curveControlFigure
            double startCurveControlXCoordinate = ((FoundDependencies[0] as NodeFigure).X + (FoundDependencies[1] as NodeFigure).X) / 2;
            double startCurveControlYCoordinate = ((FoundDependencies[0] as NodeFigure).Y + (FoundDependencies[1] as NodeFigure).Y) / 2;

            curveControlFigure = TopologyFigureFactory.CreateConnectionControlFigure(Drawing, new Point(startCurveControlXCoordinate, startCurveControlYCoordinate));


            //end curve control figure
            curveControlPointPair = TopologyFigureFactory.CreateConnectionControlPointPair(Drawing, new ConnectionControlFigure[] { curveControlFigure });

            DynamicGeometry.Actions.Add(Drawing, curveControlPointPair);
            DynamicGeometry.Actions.Add(Drawing, curveControlFigure);

            //Use modified curvePoints(curveControlPoint1 & curveControlPoint2) as Dependencies for connectorFigure.
            figures.Add(curveControlPointPair.Point1);
            figures.Add(curveControlPointPair.Point2);

            figures.Add(FoundDependencies[1]);

            ConnectionFigure connectionFigure = TopologyFigureFactory.CreateConnectionFigure(Drawing, figures, isPartialIntersectionConnection);
            ConnectionGraphic connectionGraphic = TopologyGraphicFactory.CreateConnectionGraphic(
               Drawing as Map2xDrawing,
               connectionFigure,
               isPartialIntersectionConnection
           );

            ConnectionViewModel connectionViewModel = connectionGraphic.DataContext as ConnectionViewModel;

            //connect controlFigures & figures by bidirectional links. 
            connectionFigure.ConnectionControlPointPair = curveControlPointPair;
            connectionFigure.ConnectionControlFigure = curveControlFigure;
            curveControlFigure.ConnectionFigure = connectionFigure;
            curveControlFigure.ConnectionViewModel = connectionViewModel;
            connectionViewModel.ControlPointX = curveControlFigure.X;
            connectionViewModel.ControlPointY = curveControlFigure.Y;

            ingressLane.TopoGraphic.AddChildByAction(connectionGraphic);

            connectionFigure.SaveConnectionTrajectoryPoints();
            Transaction.Commit();
            Transaction = null;
            ConstructionComplete = true;
            Drawing.RaiseConstructionStepComplete(new DynamicGeometry.Drawing.ConstructionStepCompleteEventArgs() { ConstructionComplete = true });

            Restart();
        }

        /// <summary>
        /// Escape discards the construction in progress, and is marked handled even when nothing
        /// was collected.
        /// </summary>
        public override void KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                if (!FoundDependencies.IsEmpty())
                {
                    Restart();
                }
                e.Handled = true;
            }
        }

        /// <summary>
        /// Sets up the expected dependency list when the tool starts; clicks are counted and
        /// collected from StartDrawing on.
        /// </summary>
        public override void Started()
        {
            ConstructionComplete = true;
            ExpectedDependencies = InitExpectedDependencies();
        }

        protected virtual void StartDrawing()
        {
            // The transaction groups every figure and graphic added during the construction until
            // one of the builders commits it.
            Transaction = Transaction.Create(Drawing.ActionManager);
            curveControlPointPair = new ConnectionControlPointPair();
            curveControlFigure = new ConnectionControlFigure();
            twoClickMode = false;
            dependencyNo = 0;
            FoundDependencies.Clear();
        }

        protected override void OnGotFocus(object sender, RoutedEventArgs e)
        {
            Mouse.OverrideCursor = UIStyle.Cursors.AddItemCursor;
        }

        /// <summary>
        /// Clears the cursor set in OnGotFocus and stops the tool; it also runs when the mouse
        /// leaves the canvas.
        /// </summary>
        protected virtual void OnLostFocus(object sender, RoutedEventArgs e)
        {
            Mouse.OverrideCursor = null;
            Stopping();
        }

        public override void Stopping()
        {
            base.Stopping();
        }

        /// <summary>
        /// Yields a full, non-partial connection over the found dependencies.
        /// </summary>
        protected override IEnumerable<IFigure> CreateFigures()
        {
            yield return TopologyFigureFactory.CreateConnectionFigure(Drawing, FoundDependencies, false);
        }

        public void Handle(TopoObjectSelectedEventMessage message)
        {
            // Selection messages are passed on to SupportHandle.
            this.SupportHandle(message);
        }
    }
}

using Caliburn.Micro;
using Common.Actions;
using DynamicGeometry;
using GuiLabs.Undo;
using IntersectionEditor.EventMessages;
using IntersectionEditor.Graphic.Actions;
using IntersectionEditor.Graphic.Figures;
using IntersectionEditor.Graphic.Helper;
using IntersectionEditor.Utilities;
using IntersectionEditor.ViewModels.Data;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace IntersectionEditor.Graphic.Behaviors
{
    /// <summary>
    /// Behavior for manipulation of existing objects
    /// </summary>
    [Export(typeof(NodeBehavior))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class NodeBehavior : Behavior
    {
        /// <summary>
        /// Behavior for selecting, dragging and resizing lanes and nodes. A mouse-down opens an
        /// undo transaction, every drag step records actions into it, and mouse-up or loss of focus
        /// commits it, so one whole drag undoes as a single step.
        /// </summary>
        protected Point oldCoordinates, coordinatesOnMouseDown;
        public TopologyGraphic IntersectionGraphic { get; set; }
        public IEventAggregator EventAggregator { get; set; }
        protected HashSet<IMovable> moving = null;
        protected LaneFigure resizing = null;
        protected IFigure figureUnderMouse = null;
        private bool startedMoving = false;
        private bool startedResizing = false;

        [ImportingConstructor]
        public NodeBehavior(IEventAggregator eventAggregator)
        {
            EventAggregator = eventAggregator;
            EventAggregator?.Subscribe(this);
        }

        public override Canvas ParentCanvas
        {
            get => base.ParentCanvas;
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

        public override string Name
        {
            get
            {
                return "Node manipulator";
            }
        }

        public override void MouseDown(object sender, MouseButtonEventArgs e)
        {
            // The hit test uses raw coordinates, not snapped ones.
            coordinatesOnMouseDown = Coordinates(e, false, false, false);
            figureUnderMouse = Drawing.Figures.HitTest(coordinatesOnMouseDown);
            BehaviorType behaviorType = BehaviorType.NodeBehavior;
            // Figures that map to a different behavior hand the event over through the aggregator.
            // No transaction is started for them.
            if ((figureUnderMouse != null) &&
                FigureSelectionHelper.IFigureTypeToBehaviorTypeDictionary.TryGetValue(figureUnderMouse.GetType(), out behaviorType) &&
                !behaviorType.Equals(BehaviorType.NodeBehavior))
            {
                EventAggregator.PublishOnUIThread(new DynamicBehaviorChangeEventMessage(behaviorType, sender, e));
                return;
            }

            // The transaction opens before the empty-click return as well, so a click on empty
            // space still leaves an open transaction for MouseUp to close.
            StartTransaction();

            startedMoving = false;
            startedResizing = false;

            if (figureUnderMouse == null || !FigureTypeMatches(figureUnderMouse))
            {
                if (!IsCtrlPressed())
                {
                    SelectDragHelper.DeselectAllFigures(Drawing);
                }

                return;
            }

            // A click on a middle point inserts a node and commits at once. It never starts a
            // drag.
            if (figureUnderMouse is MiddlePoint mPoint)
            {
                // do node insertion
                InsertNodeToLane(mPoint);
                Transaction.Commit();
                Transaction = null;
                ConstructionComplete = true;
                Drawing.RaiseConstructionStepComplete(new Drawing.ConstructionStepCompleteEventArgs { ConstructionComplete = true });
                StopTransaction();
                return;
            }

            if (figureUnderMouse is LaneBorderFigure lbfUnderMouse)
            {
                figureUnderMouse = FindRootLane(lbfUnderMouse);
            }

            // A border point resizes its root lane, and the resize is measured from the point
            // itself rather than from the cursor.
            if (figureUnderMouse is LaneBorderPoint lbpUnderMouse)
            {
                // This assumes the first dependent of a border point is its LaneBorderFigure.
                LaneBorderFigure lbf = (LaneBorderFigure)lbpUnderMouse.Dependents[0];
                IFigure rootLane = FindRootLane(lbf);
                coordinatesOnMouseDown = lbpUnderMouse.Coordinates;

                PrepareToResizeFigure(rootLane);
            }

            UpdateFigureSelection(true);
            // Node, lane children will be moved with node
            // Other children's movement is trigger by movement of their dependencies
            if (figureUnderMouse is NodeFigure || figureUnderMouse is LaneFigure || figureUnderMouse is TextFigure)
            {
                PrepareToMoveFigure(figureUnderMouse);
            }
        }

        /// <summary>
        /// Insert new node to the lane which contains the given middle point
        /// </summary>
        /// <param name="middlePoint"></param>
        private void InsertNodeToLane(MiddlePoint middlePoint)
        {
            // get lane
            var laneList = (middlePoint.Dependencies[0].Dependents).OfType<LaneFigure>().ToList();
            // A middle point whose node has no lane gets no insertion.
            if (laneList.Count < 1)
            {
                return;
            }

            var lane = laneList[0];

            // create a new node to insert
            NodeFigure rightNode = middlePoint.Dependencies[0] as NodeFigure;
            Point middlePointCoordinate = new Point(middlePoint.X, middlePoint.Y);
            var figureWidth = rightNode.Width;
            NodeFigure newNode = TopologyFigureFactory.CreateNodeFigure(Drawing, middlePointCoordinate, figureWidth);

            // convert the created figure to graphic
            NodeGraphic newNodeGraphic =
                TopologyGraphicFactory.CreateNodeGraphic(Drawing as Map2xDrawing, newNode, null);
            // made delta elevation be 0
            (newNodeGraphic.DataContext as NodeXYViewModel).DeltaElevation = 0;


            // add the created node graphic to the lane
            var insertIndex = lane.Dependencies.IndexOf(rightNode) + 1;

            // This is added through an action, so the insertion is recorded in the open
            // transaction and can be undone.
            lane.TopoGraphic.AddChildByAction(newNodeGraphic, insertIndex);
        }


        /// <summary>
        /// Return the root lane figure of the give LaneBorderFigure
        /// </summary>
        /// <param name="laneBorderFigure"></param>
        /// <returns></returns>
        private IFigure FindRootLane(LaneBorderFigure laneBorderFigure)
        {
            // This returns null when no lane owns the border. PrepareToMoveFigure ignores null.
            IFigure result = null;
            List<LaneFigure> LaneList = Drawing.Figures.OfType<LaneFigure>().ToList();
            foreach (LaneFigure lane in LaneList)
            {
                if (lane.Border == laneBorderFigure)
                {
                    result = lane;
                    break;
                }
            }
            return result;
        }

        private void PrepareToMoveFigure(IFigure figureToMove)
        {
            // we could not found selected figure under mouse, do nothing
            if (figureToMove == null)
            {
                return;
            }

            moving = new HashSet<IMovable>();
            oldCoordinates = coordinatesOnMouseDown;

            // Get selected figures and mouse-down figure
            var figuresToMove = (Drawing.GetSelectedFigures()).ToList();

            // If figureToMove is a text then move only the figureToMove.

            if (figureToMove is TextFigure)
            {
                // A text is always dragged alone, even when other figures are selected.
                figuresToMove = new List<IFigure>();
                figuresToMove.Add(figureToMove);
            }
            else
            {
                // Select figure under mouse cursor. The figure may be the hovered node
                // or one of its dependent (lane), if one is selected, we shall not
                // move selected figure twice. 
                if (!figureToMove.Selected)
                {
                    figuresToMove.Add(figureToMove);
                }
            }

            // Be aware of figures is one of Selecte figure or mouse down figure
            // Get all nodes which need to be moved.
            HashSet<NodeFigure> nodesToMove = figuresToMove.OfType<NodeFigure>().ToHashSet(); // for node selecting

            // Add all nodes that are dependencies of lanes that are selected
            // the dragging might be caused by lane figure
            var selectedLanes = figuresToMove.OfType<LaneFigure>().ToHashSet(); // for lane selecting
            foreach (var lane in selectedLanes)
            {
                // This assumes every dependency of a lane is a NodeFigure. Any other type throws
                // an InvalidCastException.
                foreach (NodeFigure nodeFigure in lane.Dependencies)
                {
                    nodesToMove.Add(nodeFigure);
                }
            }

            // Get all nodes that are not selected
            var unSelectednodes = Drawing.Figures.OfType<NodeFigure>().ToHashSet();
            var nodesWithGroupIDToMove = new HashSet<NodeFigure>();

            foreach (NodeFigure nodeFigure in nodesToMove)
            {
                unSelectednodes.Remove(nodeFigure);
            }

            // Search for nodes with groupId - This is used for handling connecting nodes
            foreach (NodeFigure selectedNodeFigure in nodesToMove)
            {
                // A GroupID of zero or below means the node is not connected. Nodes that share a
                // positive GroupID are dragged together, even when only one of them is selected.
                if (selectedNodeFigure.GroupID <= 0)
                {
                    continue;
                }
                foreach (NodeFigure unSelectedNodeFigure in unSelectednodes)
                {
                    if (unSelectedNodeFigure.GroupID == selectedNodeFigure.GroupID)
                    {
                        nodesWithGroupIDToMove.Add(unSelectedNodeFigure);
                    }
                }
            }
            // Add nodes that are connected to selected nodes so that they move with node
            nodesToMove.AddRange(nodesWithGroupIDToMove);

            // Recursively find the movable children of node(s) which will move as a result of explicit selection or connection
            // Children that are not dependent on the node's position will stay in place
            foreach (NodeFigure node in nodesToMove)
            {
                // Filling the HashSet keeps each figure from being moved twice when it is reached
                // from more than one node.
                SelectDragHelper.FindMovableFigures(node, moving);
            }

            // Get movable children of the selected lane(s) --  
            //  Note that these include children that are dependent on other children of the node, which we want to move as well.
            foreach (IFigure selectedNotNode in figuresToMove)
            {
                SelectDragHelper.FindMovableFigures(selectedNotNode, moving);
            }
        }

        private void PrepareToResizeFigure(IFigure figureToResize)
        {
            if (figureToResize is LaneFigure lane)
            {
                resizing = lane;
            }
        }

        private bool FigureTypeMatches(IFigure figure)
        {
            if (figure is LaneFigure ||
                figure is LaneBorderFigure ||
                figure is NodeFigure ||
                figure is LaneBorderPoint ||
                figure is MiddlePoint ||
                figure is TextFigure)
                return true;
            return false;
        }

        /// <summary>
        /// Handle mouse-move (drag) events
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public override void MouseMove(object sender, MouseEventArgs e)
        {
            var newCoordinates = Coordinates(e, false, false, false);

            if (!startedMoving)
            {
                // A move event at the exact mouse-down point is ignored, so a plain click records
                // no action and MouseUp can still treat it as a selection click.
                if (newCoordinates == coordinatesOnMouseDown)
                {
                    return;
                }

                // Both flags are set together here. MouseUp needs both set before it tries to bind
                // a dragged node, so a node is only bound after a real move.
                startedMoving = true;
                startedResizing = true;
            }

            // Delta runs from the previous mouse position, not the mouse-down position, so each
            // recorded MoveFigureAction holds only the step since the last MouseMove and the steps
            // add up to the whole drag.
            var delta = newCoordinates.Minus(oldCoordinates);

            // moving stays null unless MouseDown sets it for node, lane and text
            // figures, and MouseUp and focus loss reset it to null.
            if (moving != null && !moving.IsEmpty())
            {
                foreach (IMovable movable in moving)
                {
                    // Only text figures are clamped. Any other movable keeps the plain mouse
                    // delta.
                    if (!(movable is TextFigure)) continue;

                    TextFigure text = movable as TextFigure;
                    // Each coordinate is halved before adding, so the midpoint of two very large
                    // values cannot overflow. For example, points (0,0) and (10,4) give (5,2).
                    var midpoint = new Point((text.Point(0).X / 2) + (text.Point(1).X / 2),
                        (text.Point(0).Y / 2) + (text.Point(1).Y / 2));
                    var diff = (midpoint - newCoordinates).Length;
                    var deltaVector = newCoordinates - midpoint;

                    // The text is kept within offsetDistance - 2 of the midpoint between its two
                    // anchor points. For example, with offsetDistance 12 and the mouse 15 away,
                    // the step is cut back to a point 10 away along the same direction.
                    if (diff > TextFigure.offsetDistance - 2)
                    {
                        // This only runs when diff is above the limit. With a positive limit,
                        // deltaVector then has nonzero length, so the division is defined.
                        deltaVector = (deltaVector / deltaVector.Length) * (TextFigure.offsetDistance - 2);
                        var fixedPoint = midpoint + deltaVector;
                        delta = fixedPoint.Minus(text.Coordinates);
                    }
                }

                // -- Get all connections between all movables and attach them as movable also -
                // This allows the end nodes of connections to move with the connection when connection control points are moved
                moving.AddRange(GetConnection(moving));

                MoveFigureAction action = new MoveFigureAction(Drawing, moving, delta);
                Drawing.ActionManager.RecordAction(action);
            }

            if (resizing != null)
            {
                // FirstOrDefault can return null when the figure under the mouse belongs to no
                // pair. CalculateDeltaLaneWidth reads lanePair without a check.
                BorderPointPair lanePair = resizing.BorderPointPairList
                    .FirstOrDefault(p => p.LaneBorderPoint1 == figureUnderMouse || p.LaneBorderPoint2 == figureUnderMouse);
                double laneWidthDelta = CalculateDeltaLaneWidth(lanePair, newCoordinates);
                var action = new ResizeAction(Drawing, lanePair, laneWidthDelta);
                Drawing.ActionManager.RecordAction(action);
            }

            // This must come after both actions are recorded, because the next delta is measured
            // from here.
            oldCoordinates = newCoordinates;
        }

        // Get connection between node from movable
        private List<ConnectionControlFigure> GetConnection(HashSet<IMovable> movables)
        {
            //put all node that has connection into a list, and hold all connection figures between nodes.
            var connections = movables.
                Where(mo => mo is NodeFigure && ((NodeFigure)mo).Dependents.FirstOrDefault(x => x is ConnectionFigure) != null).
                SelectMany(x => ((NodeFigure)x).Dependents).
                Where(z => z is ConnectionFigure).
                Select(y => y).
                GroupBy(group => group).
                Select(group => new { Connection = group.Key, Count = group.Count() }).
                Where(g => g.Count > 1).
                Select(a => ((ConnectionFigure)a.Connection).ConnectionControlFigure);
            return connections.ToList();
        }

        private double CalculateDeltaLaneWidth(BorderPointPair lanePair, Point currentCoordinates)
        {
            // The width is scaled by how far the dragged border point lies from the fixed one
            // along the original border line. For example, a width of 3 over a pair distance of 6
            // gives a ratio of 0.5. If the projected point ends up 8 from the fixed point, the new
            // width is 4 and the method returns +1.
            double lanePairDistance = BorderPointPair.CalculateSegmentLength(
                lanePair.LaneBorderPoint2.Coordinates, lanePair.LaneBorderPoint1.Coordinates);

            double currentLaneWidth = resizing.GetActualHeight();

            // A pair distance of zero makes the ratio infinite or NaN.
            var ratio = currentLaneWidth / lanePairDistance;

            var lineFunction = new LineFunction(lanePair.LaneBorderPoint1.Coordinates, lanePair.LaneBorderPoint2.Coordinates);
            Point pointOnNewBase = lineFunction.FindProjectionOfAPoint(currentCoordinates);

            ((FreePoint)figureUnderMouse).MoveTo(pointOnNewBase);
            LaneBorderPoint fixedLaneBorderPoint =
                (lanePair.LaneBorderPoint1 == figureUnderMouse) ? lanePair.LaneBorderPoint2 : lanePair.LaneBorderPoint1;

            var distanceBetweenProjectPointAndFixedLaneBorderPoint = BorderPointPair.CalculateSegmentLength(
                fixedLaneBorderPoint.Coordinates, pointOnNewBase);

            var newWidth = distanceBetweenProjectPointAndFixedLaneBorderPoint * ratio;

            return newWidth - currentLaneWidth;
        }

        /// <summary>
        /// Handle mouse-up events
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public override void MouseUp(object sender, MouseButtonEventArgs e)
        {
            var newCoordinates = Coordinates(e, false, false, false);
            // A click without a drag only updates the selection. It closes the transaction that
            // MouseDown opened without recording anything.
            if (newCoordinates == coordinatesOnMouseDown && !startedMoving && !startedResizing)
            {
                UpdateFigureSelection(false);
                startedMoving = false;
                startedResizing = false;
                moving = null;
                resizing = null;
                StopTransaction();
                return;
            }

            // Binding only happens after a real drag of a node.
            if (figureUnderMouse is NodeFigure dragged && startedMoving && startedResizing)
            {
                BindNodeIfPossible(dragged, newCoordinates);
            }

            var changeApproachActions = new List<ChangePropertyAction>();
            //update approach info once drag something after validation is done
            foreach (var lane in Drawing.Figures.OfType<LaneFigure>().ToList())
            {
                // check if current lane pass through any ingress lane figure
                var firstNode = lane.Dependencies[0] as NodeFigure;             // get first node
                foreach (var approach in Drawing.Figures.OfType<ApproachFigure>().ToList())
                {
                    GenericLaneViewModel laneViewModel = lane.TopoGraphic.DataContext as GenericLaneViewModel;
                    if (DynamicGeometry.Math.IsPointInPolygon(approach.VertexCoordinates,
                        new Point(firstNode.X, firstNode.Y)))
                    {
                        byte ingressApproachId = laneViewModel.IngressPath ?
                            (approach.TopoGraphic.DataContext as ApproachViewModel).ApproachID :
                            laneViewModel.IngressApproach;
                        byte egressApproachId = laneViewModel.EgressPath ?
                            (approach.TopoGraphic.DataContext as ApproachViewModel).ApproachID :
                            laneViewModel.EgressApproach;

                        changeApproachActions.Add(new ChangePropertyAction(laneViewModel,
                            laneViewModel.GetType().GetProperty(nameof(GenericLaneViewModel.IngressApproach)), ingressApproachId));
                        changeApproachActions.Add(new ChangePropertyAction(laneViewModel,
                            laneViewModel.GetType().GetProperty(nameof(GenericLaneViewModel.EgressApproach)), egressApproachId));
                    }
                }
            }

            // The actions are recorded before the commit, so they undo together with the drag.
            foreach (var action in changeApproachActions)
                Drawing.ActionManager.RecordAction(action);

            if (Transaction != null)
                Transaction.Commit();
            Transaction = null;
            ConstructionComplete = true;
            Drawing.RaiseConstructionStepComplete(new Drawing.ConstructionStepCompleteEventArgs { ConstructionComplete = true });
            StopTransaction();
            startedMoving = false;
            startedResizing = false;
            moving = null;
            resizing = null;
        }

        public override void RightMouseDown(object sender, MouseButtonEventArgs e)
        {
            startedMoving = false;
            moving = null;
        }

        public override void MouseWheel(object sender, MouseWheelEventArgs e)
        {
            base.MouseWheel(sender, e);
            var coordinates = e.GetPosition(ParentCanvas);
            EventAggregator.PublishOnUIThread(new ZoomEventMessage(coordinates,
                1.0 / Drawing.CoordinateSystem.UnitLength));
        }

        protected override void OnLostFocus(object sender, RoutedEventArgs e)
        {
            if (Transaction != null)
                Transaction.Commit();
            Transaction = null;
            ConstructionComplete = true;
            Drawing.RaiseConstructionStepComplete(new Drawing.ConstructionStepCompleteEventArgs { ConstructionComplete = true });
            StopTransaction();
            startedMoving = false;
            startedResizing = false;
            moving = null;
            resizing = null;
        }

        private void UpdateFigureSelection(bool isMouseDown)
        {
            if (!(figureUnderMouse != null &&
                !(figureUnderMouse is LaneBorderPoint) &&
                FigureTypeMatches(figureUnderMouse)) ||
                (!(figureUnderMouse is ITopologyFigure topoFigure)))
            {
                return;
            }

            // Deal with node that has a text figure, the hierrachy chain should bebtter be like
            // text->node->lane instead of text->lane->node
            if (figureUnderMouse is TextFigure textFigure)
            {
                if (isMouseDown)
                {
                    SelectDragHelper.DeselectAllFigures(Drawing);
                }
                topoFigure = textFigure.Dependencies[0].Dependents[0] as ITopologyFigure;

            }

            if (!IsCtrlPressed())
            {
                // Reset previous selection

                if (figureUnderMouse.Selected && isMouseDown)
                {
                    topoFigure.TopoGraphic.SetSelected(true, true);
                }
                else
                {
                    topoFigure.TopoGraphic.SetSelected(true, false);

                }
            }
            else
            {
                if (isMouseDown)
                {
                    topoFigure.TopoGraphic.SetSelected(!figureUnderMouse.Selected, true);
                }

                var selectedFigures = Drawing.GetSelectedFigures().ToList();

                if (selectedFigures.Count < 1)
                    return;
                (selectedFigures[selectedFigures.Count - 1] as ITopologyFigure).TopoGraphic.SetSelected(true, true);
            }
        }

        private void BindNodeIfPossible(NodeFigure movedNode, Point newCoordinates)
        {
            // Only move separate node
            if (movedNode.GroupID > 0)
            {
                return;
            }

            List<LaneFigure> laneList = movedNode.Dependents.OfType<LaneFigure>().ToList();
            if (!(laneList.Count > 0))
            {
                // is has no lane to bind        
                return;
            }

            LaneFigure lane = laneList[0];

            // find the nodes that can be a binding sibling
            List<NodeFigure> nodeFigures = Drawing.Figures.OfType<NodeFigure>().ToList();
            // Nodes from the dragged node's own lane are left out, so a node cannot bind to a
            // sibling in its own lane.
            foreach (var node in lane.Dependencies)
            {
                nodeFigures.Remove(node as NodeFigure);
            }

            List<NodeFigure> bindingCandidates = new List<NodeFigure>();
            foreach (var node in nodeFigures)
            {
                if (node.HitTest(newCoordinates) != null)
                {
                    bindingCandidates.Add(node);
                }
            }


            if (bindingCandidates.Count <= 0)
            {
                return;
            }

            // show the binding question to the user
            var buttonID = Common.Utilities.MessageBoxUtility.ShowConfirmYesNo(Common.Properties.Resources.ConfirmationBindNode);
            if (buttonID != MessageBoxResult.Yes)
            {
                return;
            }

            // prepare all the actions
            var actions = new List<IAction>();
            // When several nodes lie under the drop point, only the first is used.
            NodeFigure boundSibling = bindingCandidates[0];
            // The moved node joins the sibling's group when it has one. Otherwise both nodes get
            // one new shared ID.
            if (boundSibling.GroupID > 0)
            {
                var setIDAction = new ChangeFigurePropertyAction(movedNode, nameof(NodeFigure.GroupID), boundSibling.GroupID);
                actions.Add(setIDAction);
            }
            else
            {
                var groupID = GenerateNewGroupID();
                actions.Add(new ChangeFigurePropertyAction(movedNode, nameof(NodeFigure.GroupID), groupID));
                actions.Add(new ChangeFigurePropertyAction(boundSibling, nameof(NodeFigure.GroupID), groupID));
            }

            // create a moving to bound 
            var delta = boundSibling.Coordinates - movedNode.Coordinates;
            actions.Add(new MoveFigureAction(Drawing, new List<IMovable> { movedNode }, new Point(delta.X, delta.Y)));
        

            // The nested transaction makes the group change and the snap undo as one step.
            using (Drawing.ActionManager.CreateTransaction())
            {
                foreach (var action in actions)
                {
                    Drawing.ActionManager.RecordAction(action);
                }
            }
        }

        /// <summary>
        /// Generate a new group id that has not been allocated
        /// </summary>
        /// <returns></returns>
        private int GenerateNewGroupID()
        {
            // get all the nodes
            List<NodeFigure> nodeList = Drawing.Figures.OfType<NodeFigure>().ToList();

            // get all the existing groups
            HashSet<int> existingGroups = new HashSet<int>();
            foreach (var node in nodeList)
            {
                if (node.GroupID > 0)
                {
                    existingGroups.Add(node.GroupID);
                }
            }


            // try to get an available random int
            int result;
            System.Random rand = new System.Random();
            while (true)
            {
                // Only positive IDs are drawn, because zero or below means not connected. The loop
                // retries until it finds an ID not already in use.
                result = rand.Next(1, int.MaxValue);
                if (!existingGroups.Contains(result))
                {
                    break;
                }
            }
            return result;
        }

        public override void KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Delete)
            {
                RemoveSelectedFigures();
                e.Handled = true;
            }
            else if (IsCtrlPressed())
            {
                if (e.Key == Key.A)
                {
                    SelectAllLanes();
                }
                else if (e.Key == Key.N)
                {
                    SelectAllNodes();
                }
                // Every Ctrl key press is marked handled, not only Ctrl+A and Ctrl+N.
                e.Handled = true;
            }
        }

        private void RemoveSelectedFigures()
        {
            // for each node selected, check if it is the starting node of a selected lane
            IEnumerable<IFigure> selectedFigures = Drawing.GetSelectedFigures();

            // Find all selected nodes
            List<NodeFigure> nodeToRemoveList = selectedFigures.OfType<NodeFigure>().ToList();

            //check if this node is the starting node of selected lane           
            foreach (var node in nodeToRemoveList)
            {
                // This assumes each node belongs to at least one lane. Index 0 throws when it has
                // none.
                var selecteLane = node.Dependents.OfType<LaneFigure>().ToList()[0];
                //Does this node is the starting node of the lane where it is located?
                if (node == selecteLane.Dependencies[0])
                {
                    Common.Utilities.MessageBoxUtility.ShowInfo(Common.Properties.Resources.MessageCannotRemoveNode,
                        Common.Properties.Resources.IntersectionEditorName);
                    return;
                }

                // does this node will cause a lane to be empty, if remove, Note: a lane must have at lease 3 nodes
                if (selecteLane.Dependencies.Count < 3)
                {
                    Common.Utilities.MessageBoxUtility.ShowInfo(Common.Properties.Resources.MessageCannotRemoveNodeOfLaneThreeNodes,
                        Common.Properties.Resources.IntersectionEditorName);
                    return;
                }

                // does this node has connection?
                if (node.Dependents.OfType<ConnectionFigure>().ToList().Count >= 1)
                {
                    Common.Utilities.MessageBoxUtility.ShowInfo(Common.Properties.Resources.MessageCannotRemoveNodeWithConnection,
                        Common.Properties.Resources.IntersectionEditorName);
                    return;
                }
            }

            //If all selected node is the un-starting node of selected lane
            //find all selected lanes and remove them with its un-starting nodes
            List<LaneFigure> laneToRemoveList = selectedFigures.OfType<LaneFigure>().ToList();
            // Nodes of lanes being deleted go with their lanes, so they are taken out of the
            // separate node deletion list.
            List<IFigure> unStartingNodes = new List<IFigure>(); // node list of wanted lane
            foreach (LaneFigure lane in laneToRemoveList)
            {
                unStartingNodes.AddRange(lane.Dependencies);
            }
            //from the list of all nodes select, remove all un-starting nodes
            foreach (NodeFigure node in unStartingNodes)
            {
                nodeToRemoveList.Remove(node);
            }

            // Resolve the connection situation for the nodes to be removed.
            // Will remove not only the nodes select, but also the unstarting node of wanted lane
            var nodeToRemoveAfterIncludeUnStartingNodeList = new List<NodeFigure>();
            nodeToRemoveAfterIncludeUnStartingNodeList.AddRange(nodeToRemoveList);
            foreach (var node in unStartingNodes)
            {
                nodeToRemoveAfterIncludeUnStartingNodeList.Add(node as NodeFigure);
            }

            //list the nodes that may be connection nodes to remove
            List<NodeFigure> nodesBeforeRemove = Drawing.Figures.OfType<NodeFigure>().ToList();
            foreach (var node in nodeToRemoveAfterIncludeUnStartingNodeList)
            {
                nodesBeforeRemove.Remove(node);
            }

            //Find if this node to remove is a connection node
            List<NodeFigure> connectionNodesToRemove = new List<NodeFigure>();
            foreach (var node in nodeToRemoveAfterIncludeUnStartingNodeList)
            {
                if (node.GroupID <= 0) continue;        // not a connection node

                List<NodeFigure> nodeHasSameGroupIDAndOutsideOfRemoveList = new List<NodeFigure>();
                foreach (var others in nodesBeforeRemove)
                {
                    if (others.GroupID == node.GroupID)
                    {
                        nodeHasSameGroupIDAndOutsideOfRemoveList.Add(others);
                    }
                }

                //if the node to be removed is a connection node, will clear it connection for lane to remove
                if (nodeHasSameGroupIDAndOutsideOfRemoveList.Count != 1) continue;   // it has no connection node outside

                // the node to be removed has a connection node outside the remove list, we need to resolve this
                // if this is the part of the situation for this removing connection.
                // find the connection node and remove its groupId.
                connectionNodesToRemove.AddRange(nodeHasSameGroupIDAndOutsideOfRemoveList);
                // NOTE: does not track whether the node would break another separate connection
            }

            //Remove all the nodes
            if (!nodeToRemoveList.IsEmpty() || !laneToRemoveList.IsEmpty())
            {
                // Lanes are removed first, then the remaining separate nodes, then groups are
                // cleared, all in one undoable transaction.
                StartTransaction();
                //remove the lane before the node
                RemoveManyLanes(laneToRemoveList);

                //remove the unstarting node of lane
                RemoveManyNodes(nodeToRemoveList);

                //reset groupId of nodes in connectionNodesToRemove
                foreach (var node in connectionNodesToRemove)
                {
                    ChangeFigurePropertyAction action = new ChangeFigurePropertyAction(node, nameof(NodeFigure.GroupID), 0);
                    Drawing.ActionManager.RecordAction(action);
                }

                Transaction.Commit();
                Transaction = null;
                ConstructionComplete = true;
                Drawing.RaiseConstructionStepComplete(new Drawing.ConstructionStepCompleteEventArgs { ConstructionComplete = true });
                StopTransaction();
            }
        }

        private void RemoveManyLanes(List<LaneFigure> laneToRemoveList)
        {
            if (laneToRemoveList == null || !(laneToRemoveList.Count > 0)) return;
            // The loop runs backwards so it can remove items while iterating.
            for (int index = laneToRemoveList.Count - 1; index >= 0; index--)
            {
                laneToRemoveList[index].Selected = false;
                LaneGraphic lane = laneToRemoveList[index].TopoGraphic as LaneGraphic;
                IntersectionGraphic.RemoveLaneByAction(lane);
            }
        }

        private void RemoveManyNodes(List<NodeFigure> nodeToRemoveList)
        {
            if (nodeToRemoveList == null || !(nodeToRemoveList.Count > 0)) return;
            //Checking some situation
            //does the lane where these nodes have enough nodes to delete
            // each lane needs at lease 3 nodes
            bool canRemoveNodes = CanRemoveNodes(nodeToRemoveList);
            if (!canRemoveNodes)
            {
                //message, can not remove
                Common.Utilities.MessageBoxUtility.ShowInfo(Common.Properties.Resources.MessageCannotRemoveNode,
                    Common.Properties.Resources.IntersectionEditorName);
                return;
            }

            //Remove separate nodes
            //get all lanes of nodes to remove
            HashSet<LaneFigure> laneSet = GetLaneSetFromNodeList(nodeToRemoveList);

            List<LaneFigure> laneWillRemoveList = new List<LaneFigure>();
            foreach (LaneFigure lane in laneSet)
            {
                //for a lane, get specific nodes(some of nodeToRemoveList) of a lane
                List<NodeFigure> nodeListOfLane = GetNodeOfLaneToRemoveList(lane, nodeToRemoveList);
                // When removing would leave fewer than two nodes, the whole lane is removed
                // instead. For example, a lane of 4 nodes loses the whole lane when 3 of them are
                // selected.
                if (nodeListOfLane.Count > lane.Dependencies.Count - 2)
                {
                    //this lane will also be removed
                    laneWillRemoveList.Add(lane);
                }
                else
                {
                    //this lane will only remove specific nodes
                    for (int index = nodeListOfLane.Count - 1; index >= 0; index--)
                    {
                        nodeListOfLane[index].Selected = false;
                        lane.TopoGraphic.RemoveChildByAction(nodeListOfLane[index].TopoGraphic);
                    }
                }
            }

            // get the lane list figures that will remove
            List<LaneFigure> laneFigureList = Drawing.Figures.OfType<LaneFigure>().ToList();
            for (int index = laneFigureList.Count - 1; index >= 0; index--)
            {
                if (laneWillRemoveList.Contains(laneFigureList[index]))
                {
                    LaneGraphic laneToRemove = laneFigureList[index].TopoGraphic as LaneGraphic;
                    IntersectionGraphic.RemoveLaneByAction(laneToRemove);
                }
            }
        }

        private bool CanRemoveNodes(List<NodeFigure> nodeToRemoveList)
        {
            bool canRemoveNodes = true;
            // for each node, get lane, and check if the node to remove is to begin of a lane
            foreach (NodeFigure nodeToRemove in nodeToRemoveList)
            {
                //get lane
                LaneFigure lane = nodeToRemove.Dependents.OfType<LaneFigure>().ToList()[0];
                //check if nodeToRemove is at begin of the lane
                if (nodeToRemove == lane.Dependencies[0])
                {
                    canRemoveNodes = false;
                    break;
                }
            }
            return canRemoveNodes;
        }

        private HashSet<LaneFigure> GetLaneSetFromNodeList(List<NodeFigure> nodeList)
        {
            HashSet<LaneFigure> laneHashSet = new HashSet<LaneFigure>();
            foreach (NodeFigure node in nodeList)
            {
                laneHashSet.Add(node.Dependents.OfType<LaneFigure>().ToList()[0]);  // get lane
            }
            return laneHashSet;
        }

        private List<NodeFigure> GetNodeOfLaneToRemoveList(LaneFigure lane, List<NodeFigure> nodeToRemoveList)
        {
            List<NodeFigure> nodeList = new List<NodeFigure>();
            foreach (IFigure node in lane.Dependencies)
            {
                if (nodeToRemoveList.Contains(node as NodeFigure))
                {
                    nodeList.Add(node as NodeFigure);
                }
            }
            return nodeList;
        }

        private void SelectAllNodes()
        {
            List<NodeFigure> allNodes = Drawing.Figures.OfType<NodeFigure>().ToList();
            foreach (var node in allNodes)
            {
                node.TopoGraphic.SetSelected(true, true);
            }
        }

        private void SelectAllLanes()
        {
            List<LaneFigure> allLanes = Drawing.Figures.OfType<LaneFigure>().ToList();
            foreach (var lane in allLanes)
            {
                lane.TopoGraphic.SetSelected(true, true);
            }
        }
        // Maybe should have some function like this in drawing or ActionManager

        protected Transaction Transaction { get; set; }
        protected bool ConstructionComplete { get; set; }

        /// <summary>
        /// StartTransaction replaces any transaction that is already open without closing it.
        /// </summary>
        public void StartTransaction()
        {
            ConstructionComplete = true;
            Transaction = Transaction.Create(Drawing.ActionManager, false);
        }

        public void StopTransaction()
        {
            if (Transaction != null)
            {
                if (ConstructionComplete)
                {
                    // Dispose here ends the transaction and keeps its actions. Rollback is used
                    // only when the construction is not complete.
                    Transaction.Dispose(); // represents commit in this usage; but commit has special meaning on class Transaction
                }
                else
                {
                    Transaction.Rollback();
                }
                Transaction = null;
            }
            Drawing.RaiseConstructionStepComplete(new Drawing.ConstructionStepCompleteEventArgs { ConstructionComplete = true });
            Drawing.Figures.EnableAll();
        }
    }
}

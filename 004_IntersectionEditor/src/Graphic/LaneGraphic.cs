/*
 * Keeps a lane's drawn figure and its child node and connection graphics in step with a lane view
 * model. The DataContext setter hooks the view model's add, remove, change-property and select
 * delegates. Their handlers build graphics or actions and record them on the drawing's
 * ActionManager, so each edit can be undone. AddChild and RemoveChild apply a child directly: they
 * update the lookup dictionaries, the view model's child list and the drawing. Adding or removing
 * a node rebuilds the lane figure from its ordered node figures and swaps the new figure into
 * Figures[0].
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Windows;
using DynamicGeometry;
using System.Reflection;
using System.Linq.Expressions;
using GuiLabs.Undo;
using IntersectionEditor.ViewModels;
using System.Windows.Controls;

using IntersectionEditor.Exceptions;
using IntersectionEditor.Graphic.Figures;
using IntersectionEditor.Graphic.Styles;
using IntersectionEditor.Graphic.Actions;
using IntersectionEditor.ViewModels.Data;
using System.ComponentModel;
using Common.Utilities;
using Common.Exceptions;
using Common.Actions;
using Common;
using J2735;

namespace IntersectionEditor.Graphic
{
    /// <summary>
    /// Graphic for one lane; Figures[0] is treated throughout as the lane's LaneFigure, whose
    /// Dependencies are its node figures in order.
    /// </summary>
    public class LaneGraphic : ITopoObjectGraphic
    {
        /// <summary>
        /// Backing field for DataContext; assign through the property so the delegate subscriptions
        /// move with it.
        /// </summary>
        protected ITopologyObjectViewModel dataContext;

        /// <summary>
        /// Keyed by the child's view model, so handlers that only receive a view model can find the
        /// matching graphic.
        /// </summary>
        public Dictionary<ITopologyObjectViewModel, NodeGraphic> NodeGraphics { get; private set; }
        public Dictionary<ITopologyObjectViewModel, ConnectionGraphic> ConnectionGraphics { get; private set; }

        public LaneGraphic()
        {
            NodeGraphics = new Dictionary<ITopologyObjectViewModel, NodeGraphic>();
            ConnectionGraphics = new Dictionary<ITopologyObjectViewModel, ConnectionGraphic>();
        }

        /// <summary>
        /// Registers the node, inserts its view model into the lane view model at index, rebuilds
        /// the lane figure with the node figure at the same index, then draws the node. The
        /// duplicate check compares graphics, not keys.
        /// </summary>
        private void AddNodeGraphic(NodeGraphic nodeGraphic, int index)
        {
            if (NodeGraphics.ContainsValue(nodeGraphic))
            {
                Logger.GetLog().Debug(string.Format("{0} has already contained {1}", this, nodeGraphic));
                return;
            }

            NodeGraphics.Add(nodeGraphic.DataContext, nodeGraphic);
            this.DataContext.AddChild(nodeGraphic.DataContext, index);

            // Expects the node graphic's first figure to be its NodeFigure; the as cast yields
            // null otherwise.
            NodeFigure nodeFigure = (nodeGraphic.Figures[0] as NodeFigure);

            AddNodeFigure(nodeFigure, index);

            nodeGraphic.AddToDrawing();
        }

        /// <summary>
        /// Undoes AddNodeGraphic in reverse order: lane figure, drawing, view model, dictionary.
        /// </summary>
        private void RemoveNodeGraphic(NodeGraphic nodeGraphic)
        {
            if (nodeGraphic == null) return;

            NodeFigure nodeFigure = (nodeGraphic.Figures[0] as NodeFigure);
            RemoveNodeFigure(nodeFigure);

            nodeGraphic.RemoveFromDrawing();

            this.DataContext.RemoveChild(nodeGraphic.DataContext);

            NodeGraphics.Remove(nodeGraphic.DataContext);
        }

        /// <summary>
        /// The lane figure is not edited in place: the dependency list is copied, the node figure
        /// is inserted, and a new LaneFigure is built with the lane's ingress/egress flags and
        /// LaneID. Example: dependencies [A, B, C] with index 1 give [A, N, B, C]; a negative index
        /// appends, giving [A, B, C, N].
        /// </summary>
        private void AddNodeFigure(NodeFigure nodeFigure, int index)
        {
            LaneFigure laneFigure = (this.Figures[0] as LaneFigure);
            GenericLaneViewModel pathLaneVM = (this.DataContext as GenericLaneViewModel);

            // A node figure already in the lane leaves the figure untouched and skips the rebuild.
            if (laneFigure.Dependencies.Contains(nodeFigure)) return;

            List<IFigure> nodeFigures = new List<IFigure>();
            nodeFigures.AddRange(laneFigure.Dependencies);
            if(index < 0)
            {
                nodeFigures.Add(nodeFigure);
            }
            else
            {
                nodeFigures.Insert(index, nodeFigure);
            }
            

            bool ingressPath = pathLaneVM.IngressPath;
            bool egressPath = pathLaneVM.EgressPath;

            LaneFigure newLaneFigure = TopologyFigureFactory.CreateLaneFigure(Drawing, nodeFigures, ingressPath, egressPath, pathLaneVM.LaneID);

            // The lane ID label is optional; when the factory creates one, it is linked back to
            // the lane view model.
            if ( newLaneFigure.VisualizedLaneID != null)
                newLaneFigure.VisualizedLaneID.GenericLaneViewModel = pathLaneVM;

            UpdateLaneFigure(newLaneFigure);
        }

        /// <summary>
        /// Mirror of AddNodeFigure: rebuilds the lane from its dependencies minus this node, or
        /// does nothing if the node is not among them.
        /// </summary>
        private void RemoveNodeFigure(NodeFigure nodeFigure)
        {
            LaneFigure laneFigure = (this.Figures[0] as LaneFigure);
            GenericLaneViewModel pathLaneVM = (this.DataContext as GenericLaneViewModel);

            if (!laneFigure.Dependencies.Contains(nodeFigure)) return;

            List<IFigure> nodeFigures = new List<IFigure>();
            nodeFigures.AddRange(laneFigure.Dependencies);
            nodeFigures.Remove(nodeFigure);

            bool ingressPath = pathLaneVM.IngressPath;
            bool egressPath = pathLaneVM.EgressPath;

            LaneFigure newLaneFigure = TopologyFigureFactory.CreateLaneFigure(Drawing, nodeFigures, ingressPath, egressPath, pathLaneVM.LaneID);

            if (newLaneFigure.VisualizedLaneID != null)
                newLaneFigure.VisualizedLaneID.GenericLaneViewModel = pathLaneVM;

            UpdateLaneFigure(newLaneFigure);
        }

        /// <summary>
        /// Swaps Figures[0] for the rebuilt lane figure. The old figure is removed before the new
        /// one is added, so the lane figure stays at index 0 only while Figures holds no other
        /// figure. A null figure leaves the current one in place.
        /// </summary>
        private void UpdateLaneFigure(LaneFigure newLaneFigure)
        {
            if (newLaneFigure == null)
                return;

            ITopologyFigure currLaneFigure = this.Figures[0];
            currLaneFigure.RemoveFromDrawing();
            this.Figures.Remove(currLaneFigure);

            newLaneFigure.AddToDrawing();

            newLaneFigure.TopoGraphic = this;
            // Carries the lane ID label's visibility over to the new figure so the swap does not
            // show or hide it.
            if ((currLaneFigure as LaneFigure).VisualizedLaneID != null)
                newLaneFigure.VisualizedLaneID.SetVisible((currLaneFigure as LaneFigure).VisualizedLaneID.Visible);
            this.Figures.Add(newLaneFigure);

            // Reapplies selection through the old figure's owning graphic, so a selected lane
            // stays selected after its figure is replaced.
            if ((currLaneFigure as LaneFigure).Selected)
                (currLaneFigure as LaneFigure).TopoGraphic.SetSelected(true, true);
        }

        /// <summary>
        /// Unlike nodes, a connection does not change the lane figure's shape. Parent is set before
        /// drawing, and the view model child is added last.
        /// </summary>
        private void AddConnectionGraphic(ConnectionGraphic connGraphic, int index)
        {
            if (ConnectionGraphics.ContainsValue(connGraphic))
            {
                Logger.GetLog().Debug(string.Format("{0} has already contained {1}", this, connGraphic));
                return;
            }

            ConnectionGraphics.Add(connGraphic.DataContext, connGraphic);

            connGraphic.Parent = this;

            connGraphic.AddToDrawing();

            this.DataContext.AddChild(connGraphic.DataContext, index);
        }

        /// <summary>
        /// Reverses AddConnectionGraphic; clearing Parent detaches the connection from this lane.
        /// </summary>
        private void RemoveConnectionGraphic(ConnectionGraphic connGraphic)
        {
            if (connGraphic == null) return;

            connGraphic.RemoveFromDrawing();
            connGraphic.Parent = null;
            this.DataContext.RemoveChild(connGraphic.DataContext);
            ConnectionGraphics.Remove(connGraphic.DataContext);
        }

        /// <summary>
        /// Handler for the view model's AddChildDelegate. It builds the child graphic through the
        /// factory and records the add as an undoable action. Any other child type throws
        /// InvalidViewModelException.
        /// </summary>
        private void AddChildViewModel(ITopologyObjectViewModel childVM, int index)
        {
            if (childVM is NodeXYViewModel)
            {
                NodeXYViewModel nodeXYVM = (childVM as NodeXYViewModel);
                NodeGraphic nodeGraphic = TopologyGraphicFactory.CreateNodeGraphic(this.Drawing, nodeXYVM, this.DataContext.DataModel as GenericLane);

                AddChildByAction(nodeGraphic, index);
            }
            else if (childVM is ConnectionViewModel)
            {
                // Finding the destination lane graphic needs the parent topology, so without a
                // parent the connection is silently dropped.
                if (Parent == null) return;

                ConnectionViewModel connectionVM = (childVM as ConnectionViewModel);

                LaneGraphic desLaneGraphic = null;
                // A remote connection has no local destination lane, so the factory receives null
                // for it.
                if(!connectionVM.IsRemoteConnection)
                    desLaneGraphic = (this.Parent as TopologyGraphic).GetLaneGraphic(connectionVM.DesLaneVM);

                ConnectionGraphic connGraphic = TopologyGraphicFactory.CreateConnectionGraphic(this.Drawing, connectionVM, this, desLaneGraphic);

                AddChildByAction(connGraphic, index);

            }
            else
            {
                throw new InvalidViewModelException(string.Format("Invalid child view model {0}", childVM));
            }
        }

        /// <summary>
        /// Handler for the view model's RemoveChildDelegate. For nodes, a lane with more than two
        /// node graphics loses only that node. With two or fewer, the whole lane is removed through
        /// the parent instead, so this path never leaves a lane with fewer than two nodes. Example:
        /// removing from 3 nodes leaves 2; removing from 2 removes the lane.
        /// </summary>
        private void RemoveChildViewModel(ITopologyObjectViewModel childVM)
        {
            if (childVM is NodeXYViewModel)
            {
                NodeXYViewModel nodeXYVM = (childVM as NodeXYViewModel);

                if (NodeGraphics.Count > 2)
                {
                    NodeGraphic nodeGraphic;
                    // TryGetValue leaves nodeGraphic null for an unknown view model; that case is
                    // logged and ignored.
                    NodeGraphics.TryGetValue(nodeXYVM, out nodeGraphic);
                    if (nodeGraphic == null)
                    {
                        Logger.GetLog().Debug(string.Format("No graphic of view model {0}", nodeXYVM));
                        return;
                    }

                    RemoveChildByAction(nodeGraphic);
                }
                else
                {
                    (this.Parent as TopologyGraphic).RemoveLaneByAction(this);
                }
            }
            else if (childVM is ConnectionViewModel)
            {
                ConnectionViewModel connectionVM = (childVM as ConnectionViewModel);

                ConnectionGraphic connGraphic;
                // Same lookup as for nodes: an unknown connection view model is logged and
                // ignored.
                ConnectionGraphics.TryGetValue(connectionVM, out connGraphic);
                if (connGraphic == null)
                {
                    Logger.GetLog().Debug(string.Format("No graphic of view model {0}", connectionVM));
                    return;
                }

                RemoveChildByAction(connGraphic);

            }
            else
            {
                throw new InvalidViewModelException(string.Format("Invalid child view model {0}", childVM));
            }
        }

        private void DataContext_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }

        /// <summary>
        /// Handler for ChangePropertyDelegate. It checks by reflection that the property exists and
        /// is writable, throwing otherwise. It then records the property change plus any dependent
        /// figure, approach and style changes in one transaction, so a single undo reverts them
        /// all.
        /// </summary>
        private void ChangeViewModelProperty(string propertyName, object oldValue, object newValue)
        {
            PropertyInfo propertyInfo = DataContext.GetType().GetProperty(propertyName);
            if (propertyInfo == null)
                throw new InvalidPropertyException("Property " + propertyName + " does not exist");
            else if (!propertyInfo.CanWrite)
                throw new InvalidPropertyException("Property " + propertyName + " is not writable");

            List<ChangePropertyAction> recordActionList = new List<ChangePropertyAction>();

            ChangePropertyAction viewModelChangePropertyAction = new ChangePropertyAction(DataContext, propertyInfo, newValue);
            ChangeFigurePropertyAction changeFigurePropertyAction = null;
            ChangeLaneStyleAction changeLaneStyleAction = null;
            GenericLaneViewModel pathLaneVM = this.DataContext as GenericLaneViewModel;
            LaneFigure laneFigure = this.Figures[0] as LaneFigure;

            // The lane's first node decides which approach polygon the lane belongs to.
            NodeFigure firstNodeFigure = laneFigure.Dependencies[0] as NodeFigure;
            // Turning IngressPath on first records the lane's current IngressApproach, then the ID
            // of each approach polygon that contains the first node; later actions win, so the
            // last containing approach is kept. Turning it off records 0. Example: turning it on
            // with the first node inside approach 3 sets IngressApproach to 3.
            if (propertyName.Equals(PropertyUtility.GetPropertyName(() => (this.DataContext as GenericLaneViewModel).IngressPath)))
            {
                // The border style combines the new ingress flag with the unchanged egress flag.
                IFigureStyle style = Map2xStyleManager.Instance.GetLaneBorderStyle(Convert.ToBoolean(newValue), pathLaneVM.EgressPath);
                changeLaneStyleAction = new ChangeLaneStyleAction(this, style);

                byte newIngressApproachID = Convert.ToBoolean(newValue) ? pathLaneVM.IngressApproach : Convert.ToByte(0);
                recordActionList.Add(new ChangePropertyAction(pathLaneVM, pathLaneVM.GetType().GetProperty("IngressApproach"), newIngressApproachID));
                // ToList snapshots the approach figures before iterating the drawing's figures.
                foreach (ApproachFigure approachFigure in Drawing.Figures.OfType<ApproachFigure>().ToList())
                {
                    if (DynamicGeometry.Math.IsPointInPolygon(approachFigure.VertexCoordinates, new Point(firstNodeFigure.X, firstNodeFigure.Y)))
                    {
                        ApproachViewModel approachVM = approachFigure.TopoGraphic.DataContext as ApproachViewModel;
                        newIngressApproachID = Convert.ToBoolean(newValue) ? approachVM.ApproachID : Convert.ToByte(0);
                        recordActionList.Add(new ChangePropertyAction(pathLaneVM, pathLaneVM.GetType().GetProperty("IngressApproach"), newIngressApproachID));
                    }
                }
            }
            else if (propertyName.Equals(PropertyUtility.GetPropertyName(() => (this.DataContext as GenericLaneViewModel).EgressPath)))
            {
                IFigureStyle style = Map2xStyleManager.Instance.GetLaneBorderStyle(pathLaneVM.IngressPath, Convert.ToBoolean(newValue));
                changeLaneStyleAction = new ChangeLaneStyleAction(this, style);

                byte newEgressApproachID = Convert.ToBoolean(newValue) ? pathLaneVM.EgressApproach : Convert.ToByte(0);
                recordActionList.Add(new ChangePropertyAction(pathLaneVM, pathLaneVM.GetType().GetProperty("EgressApproach"), newEgressApproachID));
                foreach (ApproachFigure approachFigure in Drawing.Figures.OfType<ApproachFigure>().ToList())
                {
                    if (DynamicGeometry.Math.IsPointInPolygon(approachFigure.VertexCoordinates, new Point(firstNodeFigure.X, firstNodeFigure.Y)))
                    {
                        ApproachViewModel approachVM = approachFigure.TopoGraphic.DataContext as ApproachViewModel;
                        newEgressApproachID = Convert.ToBoolean(newValue) ? approachVM.ApproachID : Convert.ToByte(0);
                        recordActionList.Add(new ChangePropertyAction(pathLaneVM, pathLaneVM.GetType().GetProperty("EgressApproach"), newEgressApproachID));
                    }
                }
            }
            else if (propertyName.Equals(PropertyUtility.GetPropertyName(() => (this.DataContext as GenericLaneViewModel).LaneID)))
            {
                // A LaneID change only needs the lane ID label figure updated; the border style
                // stays.
                changeFigurePropertyAction = new ChangeFigurePropertyAction((this.Figures[0] as LaneFigure).VisualizedLaneID, "LaneID", newValue);
            }

            // Actions are recorded in a fixed order: the view model property, the label, the
            // approach IDs, then the style. Properties other than the two path flags have no style
            // action, which is only logged.
            using (Drawing.ActionManager.CreateTransaction())
            {
                Drawing.ActionManager.RecordAction(viewModelChangePropertyAction);
                if (changeFigurePropertyAction != null)
                    Drawing.ActionManager.RecordAction(changeFigurePropertyAction);

                foreach (ChangePropertyAction recordAction in recordActionList)
                {
                    Drawing.ActionManager.RecordAction(recordAction);
                }

                if (changeLaneStyleAction != null)
                {
                    Drawing.ActionManager.RecordAction(changeLaneStyleAction);
                }
                else
                {
                    Logger.GetLog().Debug("Changing view model without updating figure");
                }
            }
        }

        // should always be TopologyGraphic
        public ITopoObjectGraphic Parent { get; set; }

        /// <summary>
        /// Supplies the ActionManager and figure list used by every add, remove and change above,
        /// so it must be set before children are handled.
        /// </summary>
        public Map2xDrawing Drawing { get; set; }

        public IList<ITopologyFigure> Figures { get; set; }

        /// <summary>
        /// Setting the same instance is a no-op, which avoids subscribing the handlers twice.
        /// Otherwise the handlers are moved from the old view model to the new one, so the old view
        /// model no longer drives this graphic.
        /// </summary>
        public ITopologyObjectViewModel DataContext
        {
            get { return dataContext; }
            set
            {
                if (dataContext == value)
                    return;

                if (dataContext != null)
                {
                    dataContext.AddChildDelegate -= AddChildViewModel;
                    dataContext.RemoveChildDelegate -= RemoveChildViewModel;
                    dataContext.ChangePropertyDelegate -= ChangeViewModelProperty;
                    dataContext.SetSelectedDelegate -= this.SetSelected;
                    dataContext.PropertyChanged -= DataContext_PropertyChanged;
                }

                dataContext = value;

                if (dataContext != null)
                {
                    dataContext.AddChildDelegate += AddChildViewModel;
                    dataContext.RemoveChildDelegate += RemoveChildViewModel;
                    dataContext.ChangePropertyDelegate += ChangeViewModelProperty;
                    dataContext.SetSelectedDelegate += this.SetSelected;
                    dataContext.PropertyChanged += DataContext_PropertyChanged;

                }

            }
        }

        /// <summary>
        /// Applies a child directly, without recording an action. Null is ignored. A child without
        /// a DataContext throws because the dictionaries are keyed by it, and any type other than
        /// node or connection throws.
        /// </summary>
        public void AddChild(ITopoObjectGraphic childGraphic, int index)
        {
            if (childGraphic == null) return;

            if (childGraphic.DataContext == null)
                throw new InvalidGraphicException(string.Format("{0} doesn't have a DataContext", childGraphic));

            if (childGraphic is NodeGraphic )
            {
                NodeGraphic nodeGraphic = childGraphic as NodeGraphic;
                AddNodeGraphic(nodeGraphic, index);
            }
            else if (childGraphic is ConnectionGraphic)
            {
                ConnectionGraphic connGraphic = childGraphic as ConnectionGraphic;
                AddConnectionGraphic(connGraphic, index);
               
            }
            else
            {
                throw new InvalidGraphicException(string.Format("Invalid child graphic {0}", childGraphic));
            }
        }

        /// <summary>
        /// Returns the child's position in the lane view model, read before removal, or -1 for
        /// null. That position can later be passed back to AddChild to restore the child in the
        /// same place.
        /// </summary>
        public int RemoveChild(ITopoObjectGraphic childGraphic)
        {
            if (childGraphic == null) return -1;

            int index = -1;

            if (childGraphic is NodeGraphic)
            {
                index = this.DataContext.ChildIndex((childGraphic as NodeGraphic).DataContext);
                RemoveNodeGraphic(childGraphic as NodeGraphic);
            }
            else if (childGraphic is ConnectionGraphic)
            {
                index = this.DataContext.ChildIndex((childGraphic as ConnectionGraphic).DataContext);
                RemoveConnectionGraphic(childGraphic as ConnectionGraphic);
            }
            else
            {
                throw new InvalidGraphicException(string.Format("Invalid child graphic {0}", childGraphic));
            }

            return index;
        }

        /// <summary>
        /// Wraps the add in an AddChildGraphicAction recorded on the ActionManager so it can be
        /// undone.
        /// </summary>
        public void AddChildByAction(ITopoObjectGraphic childGraphic, int index)
        {
            if(childGraphic == null) return;

            AddChildGraphicAction action = new AddChildGraphicAction(this, childGraphic, index);
            Drawing.ActionManager.RecordAction(action);
        }

        /// <summary>
        /// Removing a grouped node can leave one other node alone in its group; that node's GroupID
        /// is then reset to 0 in the same transaction. Example: group 5 holding only N and M,
        /// removing N sets M's GroupID to 0; with three members, nothing else changes.
        /// </summary>
        public void RemoveChildByAction(ITopoObjectGraphic childGraphic)
        {
            if (childGraphic == null) return;

            RemoveChildGraphicAction removeChildGraphicAction = new RemoveChildGraphicAction(this, childGraphic);

            ChangeFigurePropertyAction changeFigurePropertyAction = null;

            if (childGraphic is NodeGraphic)
            {
                NodeFigure nodeFigure = (childGraphic as NodeGraphic).Figures[0] as NodeFigure;
                if(nodeFigure.GroupID != 0)
                {
                    // Searches every node figure in the drawing, not only this lane's, for others
                    // sharing the group.
                    List<NodeFigure> allNodeFigures = Drawing.Figures.OfType<NodeFigure>().ToList();
                    allNodeFigures.Remove(nodeFigure);
                    List<NodeFigure> nodeFigureList = new List<NodeFigure>();
                    foreach (NodeFigure f in allNodeFigures)
                    {
                        if (f.GroupID == nodeFigure.GroupID)
                        {
                            nodeFigureList.Add(f);
                        }
                    }
                    if(nodeFigureList.Count == 1)
                    {
                        changeFigurePropertyAction = new ChangeFigurePropertyAction(nodeFigureList[0], "GroupID", 0);
                    }
                        
                }
            }

            using (Drawing.ActionManager.CreateTransaction())
            {
                Drawing.ActionManager.RecordAction(removeChildGraphicAction);
                if (changeFigurePropertyAction != null)
                {
                    Drawing.ActionManager.RecordAction(changeFigurePropertyAction);
                }

                
            }
        }

        /// <summary>
        /// Draws this lane's own figures first, then every node graphic and connection graphic.
        /// </summary>
        public void AddToDrawing()
        {
            foreach (ITopologyFigure figure in Figures) figure.AddToDrawing();

            foreach (KeyValuePair<ITopologyObjectViewModel, NodeGraphic> pair in NodeGraphics)
                pair.Value.AddToDrawing();

            foreach (KeyValuePair<ITopologyObjectViewModel, ConnectionGraphic> pair in ConnectionGraphics)
                pair.Value.AddToDrawing();
        }

        /// <summary>
        /// Mirror of AddToDrawing; graphics stay in the dictionaries, so AddToDrawing can draw them
        /// again.
        /// </summary>
        public void RemoveFromDrawing()
        {
            foreach (ITopologyFigure figure in Figures) figure.RemoveFromDrawing();

            foreach (KeyValuePair<ITopologyObjectViewModel, NodeGraphic> pair in NodeGraphics)
                pair.Value.RemoveFromDrawing();

            foreach (KeyValuePair<ITopologyObjectViewModel, ConnectionGraphic> pair in ConnectionGraphics)
                pair.Value.RemoveFromDrawing();
        }
    }

}

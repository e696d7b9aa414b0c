/*
 * Keeps the graphics of one intersection topology in step with its view model: a reference point,
 * lanes and approaches keyed by their view models, and one location plan. Assigning a view model
 * as DataContext hooks its add, remove, property-change and select delegates to this object. Edits
 * raised on the view model then create or look up the matching graphic and record actions with the
 * drawing's ActionManager for undo and redo. AddChild and RemoveChild attach or detach a graphic
 * directly, updating the view model's child list and the drawing. The ByAction methods record
 * actions instead, and group cascades such as a lane with its connections into one transaction. An
 * extension method sets selection on the view model and figures of any topology graphic.
 */
using Caliburn.Micro;
using Common;
using Common.Exceptions;
using Common.Utilities;
using IntersectionEditor.EventMessages;
using IntersectionEditor.Exceptions;
using IntersectionEditor.Graphic.Actions;
using IntersectionEditor.Graphic.Figures;
using IntersectionEditor.ViewModels.Data;
using J2735;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Linq.Expressions;
using System.Reflection;

namespace IntersectionEditor.Graphic
{
    public class TopologyGraphic : ITopoObjectGraphic
    {
        /// <summary>
        /// Read each time a lane graphic is added, to decide whether that lane's visualized ID
        /// starts hidden; changing it later does not touch lanes already added.
        /// </summary>
        public bool IsLaneIDHidden = false;
        // convenient set for strongly typed access to the view model
        protected AbstractTopologyViewModel topoVM;

        /// <summary>
        /// Parent
        /// </summary>
        public ITopoObjectGraphic Parent { get; set; }

        /// <summary>
        /// Drawing that owns the figures and the ActionManager through which every undoable change
        /// here is recorded.
        /// </summary>
        public Map2xDrawing Drawing { get; set; }

        /// <summary>
        /// Use for event triggering and responding
        /// </summary>
        public IEventAggregator EventAggregator { get; set; }

        /// <summary>
        /// At most one reference point graphic; AddRefPointGraphic throws if a different one is
        /// already set.
        /// </summary>
        public RefPointGraphic RefPointGraphic { get; internal set; }
        /// <summary>
        /// Keyed by the lane's view model, so RemoveChildViewModel can find a graphic with
        /// TryGetValue; a view model can map to only one graphic.
        /// </summary>
        public Dictionary<ITopologyObjectViewModel, LaneGraphic> LaneGraphics { get; internal set; }
        public Dictionary<ITopologyObjectViewModel, ApproachGraphic> ApproachGraphics { get; internal set; }
        public LocationPlanGraphic LocationPlanGraphic { get; internal set; }

        /// <summary>
        /// Figures of this graphic, selected or unselected by the SetSelected extension; skipped
        /// there when null.
        /// </summary>
        public IList<Figures.ITopologyFigure> Figures { get; set; }

        public TopologyGraphic()
        {
            // Both dictionaries start empty so Add, Remove and enumeration work before any child
            // is attached.
            LaneGraphics = new Dictionary<ITopologyObjectViewModel, LaneGraphic>();
            ApproachGraphics = new Dictionary<ITopologyObjectViewModel, ApproachGraphic>();
        }

        public LaneGraphic GetLaneGraphicById(byte laneID)
        {
            // Linear scan over all lane graphics, returning the first whose lane view model has
            // the given ID, or null when none matches. It relies on every lane graphic's
            // DataContext being a GenericLaneViewModel.
            LaneGraphic laneGraphic = null;

            foreach (var pair in this.LaneGraphics)
            {
                GenericLaneViewModel laneViewModel = pair.Value.DataContext as GenericLaneViewModel;

                if (laneViewModel.LaneID == laneID)
                {
                    laneGraphic = pair.Value;
                    break;
                }
            }

            return laneGraphic;
        }

        public LaneGraphic GetLaneGraphic(GenericLaneViewModel lane)
        {
            // Finds the graphic by comparing each lane graphic's DataContext with the given view
            // model, returning the first match or null.
            LaneGraphic laneGraphic = null;

            foreach (var pair in this.LaneGraphics)
            {
                GenericLaneViewModel laneViewModel = pair.Value.DataContext as GenericLaneViewModel;
                if (laneViewModel == lane)
                {
                    laneGraphic = pair.Value;
                    break;
                }
            }

            return laneGraphic;
        }

        private void AddRefPointGraphic(RefPointGraphic refPointGraphic)
        {
            // Adding the instance already held is a no-op, and adding a second, different
            // reference point throws, so a topology keeps a single reference point.
            if (refPointGraphic == RefPointGraphic)
                return;

            if (RefPointGraphic != null)
                throw new InvalidGraphicException("RefPointGraphic exists");

            this.RefPointGraphic = refPointGraphic;
            this.RefPointGraphic.Parent = this;
            // The event aggregator is handed down before the graphic is drawn, so the reference
            // point can publish messages of its own.
            this.RefPointGraphic.EventAggregator = EventAggregator;

            // The view model child is added before drawing, so the view model tree and the drawing
            // are updated in the same call.
            this.DataContext.AddChild(this.RefPointGraphic.DataContext);

            this.RefPointGraphic.AddToDrawing();

            // After the reference point is placed, its latitude and longitude are published so
            // listeners can align to the new geocoordinates.
            PublishSyncGeocoordinatesEventMessage(this.RefPointGraphic.DataContext as Position3DViewModel);
        }

        private void RemoveRefPointGraphic(RefPointGraphic refPointGraphic)
        {
            if (refPointGraphic == null)
                return;

            // Only the currently held reference point can be removed; any other instance is logged
            // and ignored.
            if (refPointGraphic != this.RefPointGraphic)
            {
                Logger.GetLog().Warn(String.Format("{0} does not contain {1}. Nothing is removed.", this, refPointGraphic));
                return;
            }

            // Reverses AddRefPointGraphic: leaves the drawing, drops the view model child, then
            // clears the property.
            refPointGraphic.RemoveFromDrawing();
            this.DataContext.RemoveChild(refPointGraphic.DataContext);
            this.RefPointGraphic = null;
        }

        private void AddApproachGraphic(ApproachGraphic apprGraphic, int index)
        {

            // The duplicate check is on the graphic. A different graphic for a view model that is
            // already a key makes Dictionary.Add throw an ArgumentException.
            if (ApproachGraphics.ContainsValue(apprGraphic))
            {
                Logger.GetLog().Debug(String.Format("{0} has already contained {1}", this, apprGraphic));
                return;
            }
            ApproachGraphics.Add(apprGraphic.DataContext, apprGraphic);

            // The index places the view model among the topology's children; -1 is documented by
            // AddChild as appending at the end.
            this.DataContext.AddChild(apprGraphic.DataContext, index);
            apprGraphic.Parent = this;

            apprGraphic.AddToDrawing();
        }

        private void RemoveApproachGraphic(ApproachGraphic apprGraphic)
        {
            if (apprGraphic == null)
                return;

            // The graphic leaves the drawing and its parent link first, then the view model child
            // and the dictionary entry are dropped, which is the reverse of the add order.
            apprGraphic.RemoveFromDrawing();
            apprGraphic.Parent = null;

            this.DataContext.RemoveChild(apprGraphic.DataContext);
            ApproachGraphics.Remove(apprGraphic.DataContext);
        }

        private void AddLaneGraphic(LaneGraphic laneGraphic, int index)
        {

            // Same duplicate rule as approaches: a graphic already held is logged and skipped.
            if (LaneGraphics.ContainsValue(laneGraphic))
            {
                Logger.GetLog().Debug(String.Format("{0} has already contained {1}", this, laneGraphic));
                return;
            }
            LaneGraphics.Add(laneGraphic.DataContext, laneGraphic);

            this.DataContext.AddChild(laneGraphic.DataContext, index);
            laneGraphic.Parent = this;

            // Once drawn, the lane ID label on the first figure is shown or hidden from
            // IsLaneIDHidden. This step expects Figures[0] to be a LaneFigure with a visualized
            // lane ID.
            laneGraphic.AddToDrawing();
            ((laneGraphic.Figures[0] as LaneFigure).VisualizedLaneID).SetVisible(!IsLaneIDHidden);
        }

        private void RemoveLaneGraphic(LaneGraphic laneGraphic)
        {
            if (laneGraphic == null)
                return;

            laneGraphic.RemoveFromDrawing();
            laneGraphic.Parent = null;
            this.DataContext.RemoveChild(laneGraphic.DataContext);
            LaneGraphics.Remove(laneGraphic.DataContext);
        }

        public void AddLocationPlanGraphic(LocationPlanGraphic locPlanGraphic, int index)
        {
            // Follows the reference point rule: re-adding the held plan is a no-op and a second
            // plan throws. The index argument is not passed on, so the view model child is added
            // without an index.
            if (locPlanGraphic == LocationPlanGraphic)
                return;

            if (LocationPlanGraphic != null)
                throw new InvalidGraphicException("LocationPlanGraphic exists");

            LocationPlanGraphic = locPlanGraphic;
            LocationPlanGraphic.Parent = this;
            this.DataContext.AddChild(locPlanGraphic.DataContext);
            locPlanGraphic.AddToDrawing();
            // The plan is marked not for disposal while attached; RemoveLocationPlanGraphic marks
            // it for disposal again.
            locPlanGraphic.MarkDispose(false);
        }

        public void RemoveLocationPlanGraphic(LocationPlanGraphic locPlanGraphic)
        {
            if (locPlanGraphic == null)
                return;

            // A plan other than the current one is logged and left alone.
            if (locPlanGraphic != LocationPlanGraphic)
            {
                Logger.GetLog().Warn(String.Format("{0} does not contain {1}. Nothing is removed.", this, locPlanGraphic));
                return;
            }

            locPlanGraphic.RemoveFromDrawing();
            this.DataContext.RemoveChild(locPlanGraphic.DataContext);
            LocationPlanGraphic = null;
            locPlanGraphic.MarkDispose(true);
        }

        private void PublishSyncGeocoordinatesEventMessage(Position3DViewModel refPointVM)
        {
            if (refPointVM == null)
                return;

            SyncGeocoordinatesEventMessage message = new SyncGeocoordinatesEventMessage(refPointVM.Latitude, refPointVM.Longitude);
            // Skipped without error when no EventAggregator is set.
            EventAggregator?.PublishOnUIThread(message);
        }

        private void AddChildViewModel(ITopologyObjectViewModel childVM, int index)
        {
            // Called through the view model's AddChildDelegate. It picks the graphic type from the
            // child view model's runtime type, builds the graphic with TopologyGraphicFactory and
            // records an add action, so the addition can be undone.
            Position3DViewModel refPointVM = childVM as Position3DViewModel;
            if (refPointVM != null)     // ==> RefPointGraphic
            {
                RefPointGraphic childGraphic = TopologyGraphicFactory.CreateRefPointGraphic(Drawing, refPointVM);
                // The reference point needs the aggregator before the action is recorded, because
                // AddRefPointGraphic publishes through the aggregator it carries.
                childGraphic.EventAggregator = EventAggregator;
                AddChildByAction(childGraphic, index);
                return;
            }

            GenericLaneViewModel laneVM = childVM as GenericLaneViewModel;
            if (laneVM != null)     // ==> LaneGraphic
            {
                // New lanes take the topology's current LaneWidth as their initial width.
                double laneWidth = (this.DataContext as AbstractTopologyViewModel).LaneWidth;
                LaneGraphic childGraphic = TopologyGraphicFactory.CreateLaneGraphic(Drawing, laneVM, laneWidth);
                AddChildByAction(childGraphic, index);

                // The new lane becomes the only selection, because SetSelected with
                // bKeepOtherStatus false clears the rest of the drawing's selection.
                childGraphic.SetSelected(true, false);
                return;
            }

            LocationPlanViewModel locPlanVM = childVM as LocationPlanViewModel;
            if (locPlanVM != null)      // ==> LocationPlanGraphic
            {
                // Relative image paths of the plan are resolved against the folder of the topology
                // file, e.g. a topology at C:\maps\x.xml gives C:\maps.
                string startPath = System.IO.Path.GetDirectoryName(topoVM.TopologyFullPath);
                LocationPlanGraphic childGraphic = TopologyGraphicFactory.CreateLocationPlanGraphic(Drawing, locPlanVM, startPath);
                // The plan is always appended (-1), whatever index the view model passed.
                AddChildByAction(childGraphic, -1);
                return;
            }

            ApproachViewModel apprVM = childVM as ApproachViewModel;
            if (apprVM != null)     // ==> ApproachGraphic
            {
                ApproachGraphic childGraphic = TopologyGraphicFactory.CreateApproachGraphic(Drawing, apprVM);
                AddChildByAction(childGraphic, index);

                childGraphic.SetSelected(true, false);
                return;
            }

            // Any other child view model type is rejected with an exception rather than ignored.
            throw new InvalidViewModelException(String.Format("Invalid child view model {0}", childVM));
        }

        private void RemoveChildViewModel(ITopologyObjectViewModel childVM)
        {
            // Called through RemoveChildViewModel's delegate. Each type has its own removal path,
            // so removing a child also removes what depends on it.
            Position3DViewModel refPointVM = childVM as Position3DViewModel;
            if (refPointVM != null)
            {
                if (refPointVM != this.RefPointGraphic.DataContext)
                {
                    Logger.GetLog().Debug(String.Format("No graphic of view model {0}", refPointVM));
                    return;
                }
                // Removing the reference point goes through RemoveRefPointByAction, which also
                // removes the plan, every lane and every approach in one transaction.
                RemoveRefPointByAction(this.RefPointGraphic);
                return;
            }

            GenericLaneViewModel laneVM = childVM as GenericLaneViewModel;
            if (laneVM != null)
            {
                LaneGraphic laneGraphicToRemove;
                LaneGraphics.TryGetValue(laneVM, out laneGraphicToRemove);
                if (laneGraphicToRemove == null)
                {
                    Logger.GetLog().Debug(String.Format("No graphic of view model {0}", laneVM));
                    return;
                }
                // Lanes go through RemoveLaneByAction so the connections that point to them are
                // removed too.
                RemoveLaneByAction(laneGraphicToRemove);
                return;
            }

            LocationPlanViewModel locationPlanVM = childVM as LocationPlanViewModel;
            if (locationPlanVM != null)
            {
                if (locationPlanVM != this.LocationPlanGraphic.DataContext)
                {
                    Logger.GetLog().Debug(String.Format("No graphic of view model {0}", locationPlanVM));
                    return;
                }
                RemoveChildByAction(this.LocationPlanGraphic);
                return;
            }

            ApproachViewModel apprVM = childVM as ApproachViewModel;
            if (apprVM != null)
            {
                ApproachGraphic apprGraphicToRemove;
                ApproachGraphics.TryGetValue(apprVM, out apprGraphicToRemove);
                if (apprGraphicToRemove == null)
                {
                    Logger.GetLog().Debug(String.Format("No graphic of view model {0}", apprVM));
                    return;
                }
                RemoveChildByAction(apprGraphicToRemove);
                return;
            }

            throw new InvalidViewModelException(String.Format("Invalid child view model {0}", childVM));
        }

        private void ChangeViewModelProperty(string propertyName, object oldValue, object newValue)
        {
            // Looks up the property by name on the runtime type of the view model, so the name
            // must match a public property of that class exactly, and the property must have a
            // setter.
            PropertyInfo propertyInfo = DataContext.GetType().GetProperty(propertyName);
            if (propertyInfo == null)
                throw new InvalidPropertyException("Property " + propertyName + " does not exist");
            if (!propertyInfo.CanWrite)
                throw new InvalidPropertyException("Property " + propertyName + " is not writable");

            // This local shadows the topoVM field but refers to the same view model.
            AbstractTopologyViewModel topoVM = DataContext as AbstractTopologyViewModel;
            bool bIsValid = true;

            // Only LaneWidth is range-checked here; every other writable property is accepted as
            // given.
            if (propertyName.Equals(PropertyUtility.GetPropertyName(() => topoVM.LaneWidth)))
            {
                bIsValid = topoVM.LaneWidthIsValid(Convert.ToDouble(newValue));
            }

            // An out-of-range value shows an error and records nothing, so the view model keeps
            // its old value.
            if (!bIsValid)
            {
                MessageBoxUtility.ShowError(Common.Properties.Resources.ErrorEnteredValueIsOutOfRange);
                return;
            }

            // The change is applied through a recorded ChangePropertyAction so it can be undone;
            // oldValue is not used.
            var action = new Common.Actions.ChangePropertyAction(DataContext, propertyInfo, newValue);
            Drawing.ActionManager.RecordAction(action);
        }

        /// <summary>
        /// DataContext view model
        /// </summary>
        public ITopologyObjectViewModel DataContext
        {
            get => topoVM;
            set
            {
                // The same-instance guard stops the delegates from being subscribed twice to one
                // view model.
                if (topoVM == value)
                    return;

                // Delegates are detached from the old view model first, so it no longer drives
                // this graphic after a switch.
                if (topoVM != null)
                {
                    topoVM.AddChildDelegate -= AddChildViewModel;
                    topoVM.RemoveChildDelegate -= RemoveChildViewModel;
                    topoVM.ChangePropertyDelegate -= ChangeViewModelProperty;
                    topoVM.SetSelectedDelegate -= this.SetSelected;
                }
                // A value that is not an AbstractTopologyViewModel leaves topoVM null, and no
                // delegates are attached.
                topoVM = value as AbstractTopologyViewModel;

                if (topoVM != null)
                {
                    topoVM.AddChildDelegate += AddChildViewModel;
                    topoVM.RemoveChildDelegate += RemoveChildViewModel;
                    topoVM.ChangePropertyDelegate += ChangeViewModelProperty;
                    topoVM.SetSelectedDelegate += this.SetSelected;
                }
            }
        }//end of DataContext

        /// <summary>
        /// Add child graphic without controling the undo/redo actions
        /// </summary>
        /// <param name="childGraphic">child graphic to add</param>
        /// <param name="index">can be -1 if need to append to the end</param>
        public void AddChild(ITopoObjectGraphic childGraphic, int index)
        {
            // A null child is ignored; a child without a DataContext throws, because dictionaries
            // and the view model tree are keyed by it.
            if (childGraphic == null)
                return;

            if (childGraphic.DataContext == null)
            {
                throw new InvalidGraphicException(String.Format("{0} doesn't have a DataContext", childGraphic));
            }

            var refPointGraphic = childGraphic as RefPointGraphic;
            var laneGraphic = childGraphic as LaneGraphic;
            var apprGraphic = childGraphic as ApproachGraphic;
            var locPlanGraphic = childGraphic as LocationPlanGraphic;

            // Dispatch is by runtime type, tested in order: reference point, lane, approach,
            // location plan.
            if (refPointGraphic != null)
            {
                AddRefPointGraphic(refPointGraphic);
                return;
            }
            if (laneGraphic != null)
            {
                AddLaneGraphic(laneGraphic, index);
                return;
            }
            if (apprGraphic != null)
            {
                AddApproachGraphic(apprGraphic, index);
                return;
            }
            if (locPlanGraphic != null)
            {
                AddLocationPlanGraphic(locPlanGraphic, index);
                return;
            }

            throw new InvalidGraphicException(String.Format("Invalid child graphic {0}", childGraphic));
        }

        /// <summary>
        /// Remove child graphic without controling the undo/redo actions
        /// </summary>
        /// <param name="childGraphic">child graphic to remove</param>
        /// <returns>the index of the removed child</returns>
        public int RemoveChild(ITopoObjectGraphic childGraphic)
        {
            // A null child returns -1 and changes nothing.
            if (childGraphic == null)
                return -1;

            var refPointGraphic = childGraphic as RefPointGraphic;
            var laneGraphic = childGraphic as LaneGraphic;
            var apprGraphic = childGraphic as ApproachGraphic;
            var locPlanGraphic = childGraphic as LocationPlanGraphic;

            int index = -1;

            if (refPointGraphic != null)
            {
                RemoveRefPointGraphic(refPointGraphic);
                // Reference points and location plans have no position among the children, so -1
                // is returned.
                return index;
            }
            if (apprGraphic != null)
            {
                // The index is read before removal, because afterwards the view model is no longer
                // a child; it lets an undo put the child back in the same place.
                index = this.DataContext.ChildIndex(apprGraphic.DataContext);
                RemoveApproachGraphic(apprGraphic);
                return index;
            }
            if (laneGraphic != null)
            {
                index = this.DataContext.ChildIndex(laneGraphic.DataContext);
                RemoveLaneGraphic(laneGraphic);
                return index;
            }
            if (locPlanGraphic != null)
            {
                RemoveLocationPlanGraphic(locPlanGraphic);
                return index;
            }

            throw new InvalidGraphicException(String.Format("Invalid child graphic {0}", childGraphic));
        }

        /// <summary>
        /// Add child graphic with undo/redo actions controlled
        /// </summary>
        /// <param name="childGraphic">child graphic to add</param>
        /// <param name="index">can be -1 if need to append to the end</param>
        public void AddChildByAction(ITopoObjectGraphic childGraphic, int index = -1)
        {
            if (childGraphic == null)
                return;

            // Recording hands the add to the ActionManager so it becomes one undoable step; index
            // defaults to -1.
            var action = new AddChildGraphicAction(this, childGraphic, index);
            Drawing.ActionManager.RecordAction(action);
        }

        /// <summary>
        /// Remove child graphic with undo/redo actions controlled
        /// </summary>
        /// <param name="childGraphic">child graphic to remove</param>
        public void RemoveChildByAction(ITopoObjectGraphic childGraphic)
        {
            if (childGraphic == null)
                return;

            var action = new RemoveChildGraphicAction(this, childGraphic);
            Drawing.ActionManager.RecordAction(action);
        }

        public void RemoveRefPointByAction(RefPointGraphic refPointGraphic)
        {
            // Only the currently held reference point triggers the cascade; null or another
            // instance is ignored.
            if (refPointGraphic == null || refPointGraphic != RefPointGraphic)
                return;

            // The transaction groups every removal below, so one undo brings the whole topology
            // back.
            using (var transc = Drawing.ActionManager.CreateTransaction())
            {
                // When there is no location plan, the null is ignored by RemoveChildByAction's own
                // null check.
                RemoveChildByAction(LocationPlanGraphic);
                // Lanes and approaches are copied with ToList before the loop, so the loop is not
                // disturbed if removal changes the dictionaries while it runs.
                foreach (var lane in LaneGraphics.Values.ToList())
                {
                    RemoveChildByAction(lane);
                }
                foreach (var appr in ApproachGraphics.Values.ToList())
                {
                    RemoveChildByAction(appr);
                }
                // The reference point is removed last, after everything that was drawn relative to
                // it.
                RemoveChildByAction(RefPointGraphic);
            }
            // Published after the transaction is disposed, so listeners hear of the removal only
            // once all actions are recorded.
            EventAggregator.PublishOnUIThread(new RemoveRefPointEventMessage());
        }

        public void ResizeLane(LaneGraphic lane, double newWidth)
        {
            if (lane == null)
                return;

            // The new width is set on the view model of the first node graphic in enumeration
            // order and is not recorded as an action. A lane with no node graphics makes ElementAt
            // throw.
            var nodeXY = lane.NodeGraphics.ElementAt(0).Value.DataContext as NodeXYViewModel;
            nodeXY.Width = newWidth;
        }

        public void RemoveLaneByAction(LaneGraphic laneGraphicToRemove)
        {
            if (laneGraphicToRemove == null)
                return;

            // The ID is kept to find connections in other lanes that lead into this lane.
            byte laneID = (laneGraphicToRemove.DataContext as GenericLaneViewModel).LaneID;

            List<ConnectionGraphic> connGraphicsToRemove = new List<ConnectionGraphic>();
            var nodesLeftAloneInGroup = new List<NodeFigure>();
            List<DynamicGeometry.IFigure> removedFigures = new List<DynamicGeometry.IFigure>();

            LaneFigure laneFigure = laneGraphicToRemove.Figures[0] as LaneFigure;

            // The lane figure's dependencies are its node figures; the loops below cast each of
            // them to NodeFigure.
            removedFigures.AddRange(laneFigure.Dependencies);
            // After this loop, nodefigures holds only the node figures that stay in the drawing.
            var nodefigures = Drawing.Figures.OfType<NodeFigure>().ToList();
            foreach (NodeFigure figure in removedFigures)
            {
                nodefigures.Remove(figure);
            }
            // A group ID above zero links nodes across lanes. If exactly one surviving node is
            // left in a removed node's group, that node loses its group. For example, group 3 with
            // nodes A (removed) and B leaves B alone, so B is reset to 0; with A, B and C, two
            // remain and nothing changes. Two removed nodes in one group can list the same
            // survivor twice, which still ends at 0.
            foreach (NodeFigure figure in removedFigures)
            {
                if (figure.GroupID <= 0)
                    continue;
                List<NodeFigure> figuresOfGroup = new List<NodeFigure>();
                foreach (NodeFigure f in nodefigures)
                {
                    if (f.GroupID == figure.GroupID)
                    {
                        figuresOfGroup.Add(f);
                    }
                }
                if (figuresOfGroup.Count == 1)
                {
                    nodesLeftAloneInGroup.AddRange(figuresOfGroup);
                }
            }

            // Collects connections in every lane, this lane included, whose ConnectingLane equals
            // the removed lane's ID, so no connection is left pointing to a missing lane.
            foreach (LaneGraphic gl in LaneGraphics.Values)
            {
                foreach (ConnectionGraphic gc in gl.ConnectionGraphics.Values)
                {
                    ConnectionViewModel conVM = gc.DataContext as ConnectionViewModel;
                    if (conVM.ConnectingLane == laneID)
                    {
                        connGraphicsToRemove.Add(gc);
                    }

                }
            }
            // The removed lane's own outgoing connections are removed as well.
            connGraphicsToRemove.AddRange(laneGraphicToRemove.ConnectionGraphics.Values);

            // One transaction holds connections, lane and group resets, so a single undo restores
            // all of them.
            using (var transc = Drawing.ActionManager.CreateTransaction())
            {
                foreach (ConnectionGraphic gc in connGraphicsToRemove)
                {
                    // Each connection is removed through its own parent graphic, which may be a
                    // different lane.
                    gc.Parent.RemoveChildByAction(gc);
                }
                RemoveChildByAction(laneGraphicToRemove);
                foreach (var figure in nodesLeftAloneInGroup)
                {
                    // The group reset is recorded as an action, so undo restores the old GroupID
                    // too.
                    var action = new ChangeFigurePropertyAction(figure, "GroupID", 0);
                    Drawing.ActionManager.RecordAction(action);
                }
            }
        }

        /// <summary>
        /// Add or update graphics to the drawing
        /// </summary>
        public void AddToDrawing()
        {
            // Draws children in a fixed order: reference point, lanes, approaches, location plan.
            // A missing reference point or plan is skipped.
            RefPointGraphic?.AddToDrawing();
            foreach (var pair in LaneGraphics)
                pair.Value.AddToDrawing();
            foreach (var pair in ApproachGraphics)
                pair.Value.AddToDrawing();
            LocationPlanGraphic?.AddToDrawing();
        }

        /// <summary>
        /// Remove graphics from the drawing
        /// </summary>
        public void RemoveFromDrawing()
        {
            // Removes children in the same order as AddToDrawing; the dictionaries and properties
            // are left untouched, so AddToDrawing can draw them again.
            RefPointGraphic?.RemoveFromDrawing();
            foreach (var pair in LaneGraphics)
                pair.Value.RemoveFromDrawing();
            foreach (var pair in ApproachGraphics)
                pair.Value.RemoveFromDrawing();
            LocationPlanGraphic?.RemoveFromDrawing();
        }
        
    }//end of TopologyGraphic

    /// <summary>
    /// Extensions for ITopoObjectGraphic
    /// </summary>
    public static class ITopoObjectGraphicExtension
    {
        /// <summary>
        /// Set selected
        /// </summary>
        /// <param name="topoGraphic">ITopoObjectGraphic</param>
        /// <param name="bIsSelected">true to select, false to unselect</param>
        /// <param name="bKeepOtherStatus">true to keep the status of other graphics in selecting or unselecting actions, false to clear the other 
        /// topology graphics to unselected in selecting action</param>
        public static void SetSelected(this ITopoObjectGraphic topoGraphic, bool bIsSelected, bool bKeepOtherStatus = false)
        {
            
            // The view model flag is set first. Clearing the drawing's selection comes before this
            // graphic's figures are set, so with bKeepOtherStatus false the figures still end up
            // in the requested state. Every figure must be a DynamicGeometry.IFigure, and a
            // graphic with null Figures updates only the view model and the drawing selection.
            topoGraphic.DataContext.Selected = bIsSelected;

            if (!bKeepOtherStatus)
            {
                topoGraphic.Drawing.Figures.ClearSelection();
            }

            if (topoGraphic.Figures != null)
            {
                foreach (var f in topoGraphic.Figures)
                {
                    (f as DynamicGeometry.IFigure).Selected = bIsSelected;
                }
            }
        }

    }//end of ITopoObjectGraphicExtension

}

/*
 * Wraps one NodeXY data point of a lane as an editable view model, turning its integer-scaled
 * stored fields into metres. It also keeps four child collections (node attributes, enabled and
 * disabled segment attributes, speed limits) in step with the matching lists in the data model.
 * Nodes form a chain through PrevNodeXYViewModel and NextNodeXYViewModel. Each node's X/Y offsets,
 * width delta and elevation are measured against the previous node, or for the first node against
 * the topology grandparent's lane width and reference point. Setting X, Y, Width or Elevation
 * recomputes this node's values and updates the next node, and X and Y are also copied to a linked
 * connection-trajectory node. Latitude and longitude are derived on each read from the reference
 * point, and the edit dialogs for the child lists are built once in the constructor and opened
 * through EditChild.
 */
using Caliburn.Micro;
using Common.Attributes;
using IntersectionEditor.Exceptions;
using IntersectionEditor.Views;
using J2735;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace IntersectionEditor.ViewModels.Data
{

    public class NodeXYViewModel : AbstractTopoObjectViewModel, IEditComplexChild
    {

        /// <summary>
        /// Dialog view models for the four child lists, each built in the constructor with this
        /// node and reused every time EditChild opens that list.
        /// </summary>
        private readonly EditNodeAttributeXYViewModel editNodeAttributeXYVM;
        private readonly EditEnabledSegmentAttributeXYViewModel editEnabledSegmentAttributeXYVM;
        private readonly EditDisabledSegmentAttributeXYViewModel editDisabledSegmentAttributeXYVM;
        private readonly EditSpeedLimitsForNodeXYViewModel editSpeedLimitsViewModel;
        /// <summary>
        /// Previous node in the chain; offsets, width delta and elevation are measured against it,
        /// and against the topology grandparent when it is null.
        /// </summary>
        private NodeXYViewModel prevNodeXYViewModel;
        private int nodeIndex;
        /// <summary>
        /// Data model this view model wraps; every scaled value and child list lives here, and the
        /// collections below mirror its lists.
        /// </summary>
        private readonly NodeXY node;
        private BindableCollection<NodeAttributeXYViewModel> nodeAttributeXYVMs;
        private BindableCollection<RegulatorySpeedLimitViewModel> speedLimitVMs;
        private BindableCollection<SegmentAttributeXYViewModel> enabledSegmentAttributeXYVMs;
        private BindableCollection<SegmentAttributeXYViewModel> disabledSegmentAttributeXYVMs;

        public override object DataModel { get => node; }

        /// <summary>
        /// Shows the localized node label followed by NodeIndex in brackets; the NodeIndex setter
        /// raises the change notification for this text.
        /// </summary>
        [System.ComponentModel.Browsable(false)]

        public override string DisplayText
        {
            get => string.Format("{0} [{1}]", Common.Properties.Resources.Node, NodeIndex);
        }


        /// <summary>
        /// Accepts only NodeAttributeXYViewModel: a negative index appends, any other index inserts
        /// at that position, and then the child's data model is handed to the node with the same
        /// index. A view model already in the collection makes the method return early, so its data
        /// model is not added to the node a second time. Parent is assigned before the type check.
        /// </summary>
        public override void AddChild(ITopologyObjectViewModel childVM, int index = -1)
        {
            childVM.Parent = this;
            if (childVM is NodeAttributeXYViewModel attributeVM)
            {
                if (NodeAttributeXYVMs.Contains(attributeVM))
                {
                    return;
                }

                if (index < 0)
                {
                    NodeAttributeXYVMs.Add(attributeVM);
                }
                else
                {
                    NodeAttributeXYVMs.Insert(index, attributeVM);
                }
            }
            else
            {
                throw new InvalidViewModelException(String.Format("Invalid child view model {0}", childVM));
            }
            node.AddChild(childVM.DataModel as ITopologyObject, index);
        }

        /// <summary>
        /// Unlike the other add methods, index has no default and is range-checked. With two speed
        /// limits, index 2 appends at the end, while index 3 throws InvalidViewModelException
        /// before anything reaches the data model.
        /// </summary>
        public void AddChildToSpeedLimitAttributeList(ITopologyObjectViewModel childVM, int index)
        {
            childVM.Parent = this;
            if (childVM is RegulatorySpeedLimitViewModel attributeVM)
            {
                if (SpeedLimitVMs.Contains(attributeVM))
                {
                    return;
                }
                if (index < 0)
                {
                    speedLimitVMs.Add(attributeVM);
                }
                else if (index <= speedLimitVMs.Count)
                {
                    speedLimitVMs.Insert(index, attributeVM);
                }
                else
                {
                    throw new InvalidViewModelException(string.Format("Invalid index of view model {0}", childVM));
                }


            }
            else
            {
                throw new InvalidViewModelException(String.Format("Invalid child view model {0}", childVM));
            }
            node.AddChildToSpeedLimitList(childVM.DataModel as ITopologyObject, index);
        }

        /// <summary>
        /// Same pattern as AddChild, but for SegmentAttributeXYViewModel. The same type can also go
        /// to the disabled list, so the method the caller picks decides which list the attribute
        /// joins.
        /// </summary>
        public void AddChildToEnabledAttributeList(ITopologyObjectViewModel childVM, int index = -1)
        {
            childVM.Parent = this;
            if (childVM is SegmentAttributeXYViewModel attributeVM)
            {
                if (EnabledSegmentAttributeXYVMs.Contains(attributeVM))
                {
                    return;
                }

                if (index < 0)
                {
                    EnabledSegmentAttributeXYVMs.Add(attributeVM);
                }
                else
                {
                    EnabledSegmentAttributeXYVMs.Insert(index, attributeVM);
                }
            }
            else
            {
                throw new InvalidViewModelException(String.Format("Invalid child view model {0}", childVM));
            }
            node.AddChildToEnabledAttributeList(childVM.DataModel as ITopologyObject, index);
        }

        /// <summary>
        /// Disabled-list counterpart of AddChildToEnabledAttributeList, with the same duplicate
        /// check and index handling.
        /// </summary>
        public void AddChildToDisabledAttributeList(ITopologyObjectViewModel childVM, int index = -1)
        {
            childVM.Parent = this;
            if (childVM is SegmentAttributeXYViewModel attributeVM)
            {
                if (DisabledSegmentAttributeXYVMs.Contains(attributeVM))
                {
                    return;
                }

                if (index < 0)
                {
                    DisabledSegmentAttributeXYVMs.Add(attributeVM);
                }
                else
                {
                    DisabledSegmentAttributeXYVMs.Insert(index, attributeVM);
                }
            }
            else
            {
                throw new InvalidViewModelException(String.Format("Invalid child view model {0}", childVM));
            }
            node.AddChildToDisabledAttributeList(childVM.DataModel as ITopologyObject, index);
        }

        /// <summary>
        /// The data model is updated first and the view-model collection second. The type check
        /// only governs the second step and the exception.
        /// </summary>
        public override void RemoveChild(ITopologyObjectViewModel childVM)
        {
            node.RemoveChild(childVM.DataModel as ITopologyObject);
            if (childVM is NodeAttributeXYViewModel attributeVM)
            {
                NodeAttributeXYVMs.Remove(attributeVM);
            }
            else
            {
                throw new InvalidViewModelException(String.Format("Invalid child view model {0}", childVM));
            }
        }

        /// <summary>
        /// Node attributes are the only children that AddChild takes.
        /// </summary>
        public override bool CanAddChild(Type childType, int index)
        {
            return childType == typeof(NodeAttributeXYViewModel);
        }

        /// <summary>
        /// Position comes from the data model's list, not from NodeAttributeXYVMs.
        /// </summary>
        public override int ChildIndex(ITopologyObjectViewModel childVM)
        {
            return node.ChildIndex(childVM.DataModel as ITopologyObject);
        }

        /// <summary>
        /// Removes from the node's enabled list first, then from EnabledSegmentAttributeXYVMs.
        /// </summary>
        public void RemoveChildFromEnabledAttributeList(ITopologyObjectViewModel childVM)
        {
            node.RemoveChildFromEnabledAttributeList(childVM.DataModel as ITopologyObject);
            if (childVM is SegmentAttributeXYViewModel attributeVM)
            {
                EnabledSegmentAttributeXYVMs.Remove(attributeVM);
            }
            else
            {
                throw new InvalidViewModelException(String.Format("Invalid child view model {0}", childVM));
            }
        }

        public void RemoveChildFromDisabledAttributeList(ITopologyObjectViewModel childVM)
        {
            node.RemoveChildFromDisabledAttributeList(childVM.DataModel as ITopologyObject);
            if (childVM is SegmentAttributeXYViewModel attributeVM)
            {
                DisabledSegmentAttributeXYVMs.Remove(attributeVM);
            }
            else
            {
                throw new InvalidViewModelException(String.Format("Invalid child view model {0}", childVM));
            }
        }

        /// <summary>
        /// Same order as the other removals: data model first, then SpeedLimitVMs.
        /// </summary>
        public void RemoveChildFromSpeedLimitAttributeList(ITopologyObjectViewModel childVM)
        {
            node.RemoveChildFromSpeedLimitAttributeList(childVM.DataModel as ITopologyObject);
            if (childVM is RegulatorySpeedLimitViewModel attributeVM)
            {
                SpeedLimitVMs.Remove(attributeVM);
            }
            else
            {
                throw new InvalidViewModelException(String.Format("Invalid child view model {0}", childVM));
            }
        }

        /// <summary>
        /// Builds one line per field, each with a localized label. Offsets and deltas outside their
        /// valid ranges show the localized INVALID text instead of a number, while width and
        /// elevation are always shown as numbers. Latitude and longitude are recomputed through
        /// GetNodeLatLon on every read.
        /// </summary>
        public override string Tooltip
        {
            get
            {
                string offsetUnit = "(m)";
                string xOffset = OffsetIsValid(XOffset) ? String.Format("{0} {1}", XOffset, offsetUnit) : Common.Properties.Resources.INVALID;
                string yOffset = OffsetIsValid(YOffset) ? String.Format("{0} {1}", YOffset, offsetUnit) : Common.Properties.Resources.INVALID;
                string width = String.Format("{0} {1}", Width, offsetUnit);
                string dWidth = DeltaWidthIsValid(DeltaWidth) ? String.Format("{0} {1}", DeltaWidth, offsetUnit) : Common.Properties.Resources.INVALID;
                string elevation = String.Format("{0} {1}", Elevation, offsetUnit);
                string dElevation = DeltaElevationIsValid(DeltaElevation) ? String.Format("{0} {1}", DeltaElevation, offsetUnit) : Common.Properties.Resources.INVALID;
                string result = Common.Properties.Resources.XOffset + ": " + xOffset + "\n"
                    + Common.Properties.Resources.YOffset + ": " + yOffset + "\n"
                    + String.Format("{0}: {1}\n", Common.Properties.Resources.Latitude, Latitude)
                    + String.Format("{0}: {1}\n", Common.Properties.Resources.Longitude, Longitude)
                    + Common.Properties.Resources.Width + ": " + width + "\n"
                    + Common.Properties.Resources.DeltaWidth + ": " + dWidth + "\n"
                    + Common.Properties.Resources.Elevation + ": " + elevation + "\n"
                    + Common.Properties.Resources.DeltaElevation + ": " + dElevation;
                return result;
            }
        }

        /// <summary>
        /// editingChild is matched by reference against the collection instances themselves, so
        /// only those exact objects open a dialog; anything else is logged as a warning. Before the
        /// dialog, an empty data-model list object is created if none exists, so the dialog has a
        /// list to add into. After the dialog returns, an empty collection sets that data-model
        /// list back to null, so no empty list is kept.
        /// </summary>
        public void EditChild(IWindowManager windowManager, object editingChild)
        {
            if (editingChild == NodeAttributeXYVMs)
            {
                if (NodeAttributeXYVMs.Count <= 0 && node.attributes.localNode == null)
                {
                    node.attributes.localNode = new NodeAttributeXYList();
                }
                windowManager.ShowDialog(editNodeAttributeXYVM);
                if (NodeAttributeXYVMs.Count <= 0)
                {
                    node.attributes.localNode = null;
                }
            }
            else if (editingChild == EnabledSegmentAttributeXYVMs)
            {
                if (EnabledSegmentAttributeXYVMs.Count <= 0 && node.attributes.enabled == null)
                {
                    node.attributes.enabled = new SegmentAttributeXYList();
                }
                // Both segment-attribute dialogs are shown with the EditSegmentAttributeXYView
                // name as context, so they share one view.
                windowManager.ShowDialog(editEnabledSegmentAttributeXYVM, typeof(EditSegmentAttributeXYView).Name);
                if (EnabledSegmentAttributeXYVMs.Count <= 0)
                {
                    node.attributes.enabled = null;
                }
            }
            else if (editingChild == DisabledSegmentAttributeXYVMs)
            {
                if (DisabledSegmentAttributeXYVMs.Count <= 0 && node.attributes.disabled == null)
                {
                    node.attributes.disabled = new SegmentAttributeXYList();
                }
                windowManager.ShowDialog(editDisabledSegmentAttributeXYVM, typeof(EditSegmentAttributeXYView).Name);
                if (DisabledSegmentAttributeXYVMs.Count <= 0)
                {
                    node.attributes.disabled = null;
                }
            }
            else if (editingChild == SpeedLimitVMs)
            {
                // Speed limits sit one level deeper, under attributes.data, so that container is
                // created first when missing. Afterwards only speedLimits is cleared and data is
                // left in place.
                if (SpeedLimitVMs.Count <= 0 && (node.attributes.data == null || node.attributes.data.speedLimits == null))
                {
                    if (node.attributes.data == null)
                    {
                        node.attributes.data = new LaneDataAttributeList();
                    }
                    node.attributes.data.speedLimits = new SpeedLimitList();
                }
                windowManager.ShowDialog(editSpeedLimitsViewModel);
                if (SpeedLimitVMs.Count <= 0)
                {
                    node.attributes.data.speedLimits = null;
                }
            }
            else
            {
                // Unmatched objects only log a warning; nothing is opened or changed.
                Common.Logger.GetLog().Warn(String.Format("Object {0} is not a child or not editable", editingChild));
            }
        }


        /// <summary>
        /// Optional callback that the Width setter invokes with the clamped width in metres after
        /// storing it; when null, nothing is called.
        /// </summary>
        [System.ComponentModel.Browsable(false)]

        public virtual Action<double> UpdateWidthDelegate { get; set; }

        /// <summary>
        /// Setting the previous node immediately recomputes the XY offsets, width delta and
        /// elevation against it. The other node's NextNodeXYViewModel is not set here and has to be
        /// linked separately.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public NodeXYViewModel PrevNodeXYViewModel
        {
            get => prevNodeXYViewModel;
            set
            {
                prevNodeXYViewModel = value;
                RecalculateDeltas();
            }
        }

        /// <summary>
        /// Setting the index raises a DisplayText notification because the display text embeds it.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public int NodeIndex
        {
            get => nodeIndex;
            set
            {
                nodeIndex = value;
                NotifyOfPropertyChange("DisplayText");
            }
        }

        /// <summary>
        /// Following node; the X, Y, Width and Elevation setters update it, so a change moves down
        /// the chain one node at a time.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public NodeXYViewModel NextNodeXYViewModel { get; set; }

        /// <summary>
        /// Node whose X and Y are overwritten whenever this node's X or Y is set; that node's own
        /// setters then update its own chain.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public NodeXYViewModel ConnectionTrajectoryNodeXYViewModel { get; set; }

        /// <summary>
        /// Each of the three steps reads only this node and its previous node or topology, so no
        /// step depends on another.
        /// </summary>
        public void RecalculateDeltas()
        {
            RecalculateDeltaXY();
            RecalculateDeltaWidth();
            RecalculateElevation();
        }

        /// <summary>
        /// Example: a width of 3.6 m after a previous node of 3.5 m gives a delta of 0.1 m. A first
        /// node compares against the topology's LaneWidth, and with no grandparent the delta is
        /// left unchanged. An out-of-range result is handled by the DeltaWidth setter.
        /// </summary>
        public void RecalculateDeltaWidth()
        {
            if (PrevNodeXYViewModel != null)
            {
                DeltaWidth = Width - PrevNodeXYViewModel.Width;
            }
            else
            {
                if (Parent != null && Parent.Parent != null)
                {
                    AbstractTopologyViewModel topoVM = Parent.Parent as AbstractTopologyViewModel;
                    DeltaWidth = Width - topoVM.LaneWidth;
                }
            }
        }

        /// <summary>
        /// Example: a previous node at (10, 5) and this node at (12.5, 3) give offsets of (2.5,
        /// -2). A first node's offsets are its absolute X and Y.
        /// </summary>
        public void RecalculateDeltaXY()
        {
            if (PrevNodeXYViewModel != null)
            {
                XOffset = X - PrevNodeXYViewModel.X;
                YOffset = Y - PrevNodeXYViewModel.Y;
            }
            else
            {
                XOffset = X;
                YOffset = Y;
            }
        }

        /// <summary>
        /// The four collections have private setters and are only assigned in the constructor,
        /// where their CollectionChanged handler is attached.
        /// </summary>
        [LocalizedDisplayName("Attributes")]
        public BindableCollection<NodeAttributeXYViewModel> NodeAttributeXYVMs
        {
            get => nodeAttributeXYVMs;
            private set
            {
                nodeAttributeXYVMs = value;
                NotifyOfPropertyChange("NodeAttributeXYVMs");
            }
        }

        [LocalizedDisplayName("SpeedLimits")]
        public BindableCollection<RegulatorySpeedLimitViewModel> SpeedLimitVMs
        {
            get => speedLimitVMs;
            private set
            {
                speedLimitVMs = value;
                NotifyOfPropertyChange("SpeedLimitVMs");
            }
        }

        [LocalizedDisplayName("Enable")]
        public BindableCollection<SegmentAttributeXYViewModel> EnabledSegmentAttributeXYVMs
        {
            get => enabledSegmentAttributeXYVMs;
            private set
            {
                enabledSegmentAttributeXYVMs = value;
                NotifyOfPropertyChange("EnabledSegmentAttributeXYVMs");
            }
        }

        [LocalizedDisplayName("Disable")]
        public BindableCollection<SegmentAttributeXYViewModel> DisabledSegmentAttributeXYVMs
        {
            get => disabledSegmentAttributeXYVMs;
            private set
            {
                disabledSegmentAttributeXYVMs = value;
                NotifyOfPropertyChange("DisabledSegmentAttributeXYVMs");
            }
        }

        /// <summary>
        /// The stored coordinate is 100 times the metre value, so 1234 stored reads as 12.34 m.
        /// Setting X keeps Y and recomputes the offsets of this node and the next node. It then
        /// notifies Latitude and Longitude, which derive from X and Y, and finally copies the value
        /// to the connection-trajectory node.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public double X
        {
            get => node.Coordinates.X / 100;
            set
            {
                node.Coordinates = new Point(value * 100, this.node.Coordinates.Y);
                RecalculateDeltaXY();
                NotifyOfPropertyChange("X");
                NotifyOfPropertyChange("Latitude");
                NotifyOfPropertyChange("Longitude");
                if (NextNodeXYViewModel != null)
                {
                    NextNodeXYViewModel.RecalculateDeltaXY();
                }
                if (ConnectionTrajectoryNodeXYViewModel != null)
                {
                    ConnectionTrajectoryNodeXYViewModel.X = value;
                }
            }
        }

        /// <summary>
        /// Mirrors X: stored at 100 times metres, with the same offset recalculation, notifications
        /// and copy to the connection-trajectory node.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public double Y
        {
            get => node.Coordinates.Y / 100;
            set
            {
                node.Coordinates = new Point(node.Coordinates.X, value * 100);
                RecalculateDeltaXY();
                NotifyOfPropertyChange("Y");
                NotifyOfPropertyChange("Latitude");
                NotifyOfPropertyChange("Longitude");
                if (NextNodeXYViewModel != null)
                {
                    NextNodeXYViewModel.RecalculateDeltaXY();
                }
                if (ConnectionTrajectoryNodeXYViewModel != null)
                {
                    ConnectionTrajectoryNodeXYViewModel.Y = value;
                }
            }
        }

        /// <summary>
        /// Latitude is element 0 of GetNodeLatLon and is recomputed on every read.
        /// </summary>
        [LocalizedDisplayName("Latitude")]
        public double Latitude
        {
            get => GetNodeLatLon()[0];
            set
            {

            }
        }

        /// <summary>
        /// Longitude is element 1 of GetNodeLatLon.
        /// </summary>
        [LocalizedDisplayName("Longitude")]
        public double Longitude
        {
            get => GetNodeLatLon()[1];
            set
            {

            }
        }

        /// <summary>
        /// Get longitude and latitude of node.
        /// </summary>
        /// <returns></returns>
        public List<double> GetNodeLatLon()
        {
            // Both values stay 0 when the node is not yet under a topology grandparent, or when
            // that topology has no reference point.
            List<double> latlon = new List<double>() { 0, 0 };
            if (Parent == null || Parent.Parent == null)
            {
                return latlon;
            }
            AbstractTopologyViewModel topoVM = Parent.Parent as AbstractTopologyViewModel;
            if (topoVM.RefPointVM is null)
            {
                return latlon;
            }
            return CalNodeLatLon(topoVM.RefPointVM.Latitude, topoVM.RefPointVM.Longitude);
        }

        /// <summary>
        /// Flat-earth approximation around the reference point. Y metres become latitude degrees at
        /// a fixed metres-per-degree, and X metres are divided by that figure scaled by
        /// cos(reference latitude). Example: at a reference latitude of 60°, cos is 0.5, so 100 m
        /// east shifts longitude twice as many degrees as 100 m north shifts latitude. Returns
        /// [latitude, longitude].
        /// </summary>
        public List<double> CalNodeLatLon(double refPointLat, double refPointLon)
        {
            double metresPerDegreeLat = Common.GeoConstants.LENGTH_OF_1_DECIMAL_DEGREE_LAT_IN_METER;
            double latRef = refPointLat * Math.PI / 180;
            double metresPerDegreeLon = Math.Cos(latRef) * metresPerDegreeLat;
            double y_degree = Y / metresPerDegreeLat;
            double x_degree = X / metresPerDegreeLon;
            double nodeLat = refPointLat + y_degree;
            double nodeLon = refPointLon + x_degree;
            return new List<double> { nodeLat, nodeLon };
        }

        /// <summary>
        /// Read from the parent lane; the XOffset and YOffset setters raise its change
        /// notification.
        /// </summary>
        [LocalizedDisplayName("LaneLength_m")]
        public double LaneLengthInMetre
        {
            get => (Parent as GenericLaneViewModel).LaneLengthInMetre;
        }

        /// <summary>
        /// The stored width is 100 times metres. The setter clamps into MinWidth..MaxWidth, stores
        /// the value and calls UpdateWidthDelegate with the clamped value. It then recomputes
        /// DeltaWidth and gives the next node the same width when it differs, so one change moves
        /// down the chain until a node already has that width.
        /// </summary>
        [LocalizedDisplayName("Width_m")]
        public double Width
        {
            get => node.Width / 100;
            set
            {

                if (node.Width == value)
                {
                    return;
                }
                // Example: after a previous node of 3.0 m, MaxWidth is 8.11, so 9.0 is clamped to
                // 8.11; MinWidth there is 0.001, so 0 is raised to 0.001.
                if (value > MaxWidth)
                {
                    value = MaxWidth;
                }
                else if (value < MinWidth)
                {
                    value = MinWidth;
                }
                node.Width = value * 100;
                NotifyOfPropertyChange("Width");

                UpdateWidthDelegate?.Invoke(value);

                RecalculateDeltaWidth();
                if (NextNodeXYViewModel != null && NextNodeXYViewModel.Width != Width)
                {
                    NextNodeXYViewModel.Width = Width;
                }
            }
        }

        /// <summary>
        /// Checks a candidate without storing it. Negative widths fail; otherwise the delta against
        /// the previous node, or the topology lane width for a first node, must lie within ±5.11 m.
        /// With neither available the delta stays 0, so any non-negative width passes.
        /// </summary>
        public bool WidthIsValid(double width)
        {
            double deltaWidth = 0;
            if (width < 0)
            {
                return false;
            }
            if (PrevNodeXYViewModel != null)
            {
                deltaWidth = width - PrevNodeXYViewModel.Width;
            }
            else
            {
                if (Parent != null && Parent.Parent != null)
                {
                    AbstractTopologyViewModel topoVM = Parent.Parent as AbstractTopologyViewModel;
                    deltaWidth = width - topoVM.LaneWidth;
                }
            }
            return DeltaWidthIsValid(deltaWidth);
        }

        /// <summary>
        /// Upper bound is 5.11 m above the previous node's width, or above the topology's LaneWidth
        /// for a first node; it is 0 when neither is available.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public double MaxWidth
        {
            get
            {
                AbstractTopologyViewModel parent = Parent?.Parent as AbstractTopologyViewModel;
                double deltaWidth = 0;
                if (PrevNodeXYViewModel != null)
                {
                    deltaWidth = 5.11 + PrevNodeXYViewModel.Width;
                }
                else
                {
                    if (Parent != null && Parent.Parent != null)
                    {
                        deltaWidth = 5.11 + parent.LaneWidth;
                    }
                }
                return deltaWidth;
            }
        }

        /// <summary>
        /// Lower bound is 5.11 m below the same reference, floored at 0.001. Example: a previous
        /// width of 4.0 gives -1.11, which becomes 0.001; a previous width of 7.0 gives 1.89.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public double MinWidth
        {
            get
            {
                AbstractTopologyViewModel parent = Parent?.Parent as AbstractTopologyViewModel;
                double deltaWidth = 0;
                if (PrevNodeXYViewModel != null)
                {
                    deltaWidth = -5.11 + PrevNodeXYViewModel.Width;
                }
                else
                {
                    if (Parent != null && Parent.Parent != null)
                    {
                        deltaWidth = -5.11 + parent.LaneWidth;
                    }
                }
                if (deltaWidth <= 0)
                    deltaWidth = 0.001; //min lane width.
                return deltaWidth;
            }
        }

        /// <summary>
        /// The stored value is 10 times metres. The private setter is used only by
        /// RecalculateElevation and by the cascade below. An unchanged value returns early, which
        /// ends the cascade; otherwise the next node gets this elevation plus its own
        /// DeltaElevation, and so on down the chain. Example: 12.0 m here and a next delta of 0.5
        /// gives the next node 12.5 m.
        /// </summary>
        [LocalizedDisplayName("Elevation_m")]
        public double Elevation
        {
            get => node.Elevation / 10;
            private set
            {
                double newValue = value * 10;
                if (node.Elevation == newValue)
                {
                    return;
                }
                node.Elevation = newValue;
                NotifyOfPropertyChange("Elevation");
                if (NextNodeXYViewModel != null)
                {
                    NextNodeXYViewModel.Elevation = Elevation + NextNodeXYViewModel.DeltaElevation;
                }
            }
        }

        /// <summary>
        /// Passed straight through to the data model without a change notification.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public int GroupID
        {
            get { return node.GroupID; }
            set { node.GroupID = value; }
        }

        [LocalizedDisplayName("XOffset_m")]
        [DevExpress.Mvvm.DataAnnotations.ConvertTo(typeof(string))]
        [System.ComponentModel.TypeConverter(typeof(Converter.XYOffsetStringConverter))]
        /// <summary>
        /// X offset from previous node.
        /// Unit: M.
        /// </summary>
        public double XOffset
        {
            // Each offset is measured from the previous node, or is the absolute coordinate for a
            // first node, and is kept up to date by RecalculateDeltaXY.
            get { return ((node.delta.Item as INodeXYDelta).X / 100); }
            set
            {
                // The cast truncates toward zero, so 1.239 m is stored as 123. An out-of-range
                // value is not rejected; the fixed value -32768 is written instead. Either way the
                // change is notified.
                if (OffsetIsValid(value))
                {
                    (node.delta.Item as INodeXYDelta).X = (Int32)(value * 100);
                }
                else
                {
                    (node.delta.Item as INodeXYDelta).X = -32768;
                }
                NotifyOfPropertyChange("XOffset");
                NotifyOfPropertyChange("LaneLengthInMetre");
            }
        }
        [LocalizedDisplayName("YOffset_m")]
        [DevExpress.Mvvm.DataAnnotations.ConvertTo(typeof(string))]
        [System.ComponentModel.TypeConverter(typeof(Converter.XYOffsetStringConverter))]
        /// <summary>
        /// Y offset from previous node.
        /// Unit: M.
        /// </summary>
        public double YOffset
        {
            get { return (node.delta.Item as INodeXYDelta).Y / 100; }
            set
            {
                // Same storage and out-of-range handling as XOffset.
                if (OffsetIsValid(value))
                {
                    (node.delta.Item as INodeXYDelta).Y = (Int32)(value * 100);
                }
                else
                {
                    (node.delta.Item as INodeXYDelta).Y = -32768;
                }
                NotifyOfPropertyChange("YOffset");
                NotifyOfPropertyChange("LaneLengthInMetre");

            }
        }

        /// <summary>
        /// The bounds are inclusive: 327.67 passes and is stored as 32767, while 327.68 fails.
        /// </summary>
        public bool OffsetIsValid(double offset)
        {
            double max = 327.67;
            double min = -327.67;
            if (offset > max || offset < min)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// The stored value is 100 times metres, and the private setter is driven by
        /// RecalculateDeltaWidth. An out-of-range delta is stored as the fixed value -512 rather
        /// than rejected.
        /// </summary>
        [LocalizedDisplayName("DeltaWidth_m")]
        [DevExpress.Mvvm.DataAnnotations.ConvertTo(typeof(string))]
        [System.ComponentModel.TypeConverter(typeof(Converter.DWidthStringConverter))]
        public double DeltaWidth
        {
            get { return node.DWidth / 100; }
            private set
            {
                if (DeltaWidthIsValid(value))
                {
                    node.DWidth = value * 100;
                }
                else
                {
                    node.DWidth = -512;
                }
                NotifyOfPropertyChange("DeltaWidth");
            }
        }

        /// <summary>
        /// Inclusive ±5.11 m, the same range MaxWidth and MinWidth build on.
        /// </summary>
        public bool DeltaWidthIsValid(double deltaWidth)
        {
            double max = 5.11;
            double min = -5.11;
            if (deltaWidth > max || deltaWidth < min)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// The stored value is 10 times metres. Unlike the offsets and the width delta, an
        /// out-of-range value is ignored: the setter returns without storing or notifying. A valid
        /// value recomputes this node's Elevation, which then moves down to the following nodes.
        /// </summary>
        [LocalizedDisplayName("DeltaElevation_m")]
        [DevExpress.Mvvm.DataAnnotations.ConvertTo(typeof(string))]
        [System.ComponentModel.TypeConverter(typeof(Converter.DElevationStringConverter))]
        public double DeltaElevation
        {
            get { return node.DElevation / 10; }
            set
            {
                if (DeltaElevationIsValid(value))
                {
                    node.DElevation = value * 10;
                }
                else
                {
                    return;
                }
                NotifyOfPropertyChange("DeltaElevation");
                RecalculateElevation();
            }
        }

        /// <summary>
        /// Inclusive ±51.1 m.
        /// </summary>
        public bool DeltaElevationIsValid(double deltaElevation)
        {
            double max = 51.1;
            double min = -51.1;
            if (deltaElevation > max || deltaElevation < min)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Absolute elevation is the previous node's elevation plus DeltaElevation; a first node
        /// uses the reference point's elevation instead. Without a grandparent or a reference
        /// point, nothing changes. Example: a reference of 100.0 m and a delta of 1.5 give 101.5 m.
        /// </summary>
        public void RecalculateElevation()
        {
            if (PrevNodeXYViewModel != null)
            {
                Elevation = PrevNodeXYViewModel.Elevation + DeltaElevation;
            }
            else
            {
                if (Parent == null || Parent.Parent == null)
                {
                    return;
                }
                //get ref elevation
                AbstractTopologyViewModel topoVM = Parent.Parent as AbstractTopologyViewModel;
                if (topoVM.RefPointVM != null)
                {
                    double refPointElevation = topoVM.RefPointVM.Elevation;
                    Elevation = refPointElevation + DeltaElevation;
                }
            }
        }

        /// <summary>
        /// Each collection gets its CollectionChanged handler before it is filled from the data
        /// model, so the initial fill also runs ChildAttributeXYVMs_CollectionChanged. The edit
        /// dialog view models are built once the collections exist. MarkModifiedOnPropertyChanged
        /// is subscribed last, so the notifications raised while the collections were assigned do
        /// not reach it.
        /// </summary>
        public NodeXYViewModel(NodeXY node)
        {
            this.node = node;
            NodeAttributeXYVMs = new BindableCollection<NodeAttributeXYViewModel>();
            NodeAttributeXYVMs.CollectionChanged += ChildAttributeXYVMs_CollectionChanged;
            InitializeNodeAttributeXYVMs();

            EnabledSegmentAttributeXYVMs = new BindableCollection<SegmentAttributeXYViewModel>();
            EnabledSegmentAttributeXYVMs.CollectionChanged += ChildAttributeXYVMs_CollectionChanged;
            InitializeEnabledSegmentAttributeXYVMs();

            SpeedLimitVMs = new BindableCollection<RegulatorySpeedLimitViewModel>();
            SpeedLimitVMs.CollectionChanged += ChildAttributeXYVMs_CollectionChanged;
            InitializeSpeedLimitAttributeXYVMs();

            DisabledSegmentAttributeXYVMs = new BindableCollection<SegmentAttributeXYViewModel>();
            DisabledSegmentAttributeXYVMs.CollectionChanged += ChildAttributeXYVMs_CollectionChanged;
            InitializeDisabledSegmentAttributeXYVMs();

            editNodeAttributeXYVM = new EditNodeAttributeXYViewModel(this);
            editEnabledSegmentAttributeXYVM = new EditEnabledSegmentAttributeXYViewModel(this);
            editDisabledSegmentAttributeXYVM = new EditDisabledSegmentAttributeXYViewModel(this);
            editSpeedLimitsViewModel = new EditSpeedLimitsForNodeXYViewModel(this);
            PropertyChanged += MarkModifiedOnPropertyChanged;
        }

        /// <summary>
        /// Builds a view model for each existing data-model attribute in order, passing its array
        /// position as the index.
        /// </summary>
        private void InitializeNodeAttributeXYVMs()
        {
            if (node.attributes.localNode != null
                && node.attributes.localNode.NodeAttributeXY != null)
            {
                NodeAttributeXY[] attributes = node.attributes.localNode.NodeAttributeXY;
                for (int i = 0; i < attributes.Length; ++i)
                {
                    AddChild(TopologyObjectViewModelFactory.CreateNodeAttributeXYViewModel(attributes[i]), i);
                }
            }
        }

        /// <summary>
        /// Any data-model speed limit without a Parent gets this node as Parent before its view
        /// model is created.
        /// </summary>
        private void InitializeSpeedLimitAttributeXYVMs()
        {
            if (node.attributes.data != null)
            {
                if (node.attributes.data.speedLimits != null)
                {
                    RegulatorySpeedLimit[] speedLimitData = node.attributes.data.speedLimits.RegulatorySpeedLimit;
                    if (speedLimitData != null)
                    {
                        if (speedLimitData.Any())
                        {
                            for (int i = 0; i < speedLimitData.Length; i++)
                            {
                                if (speedLimitData[i].Parent == null)
                                {
                                    speedLimitData[i].Parent = DataModel as NodeXY;
                                }
                                var attributeVM = TopologyObjectViewModelFactory.CreateRegulatorySpeedLimitViewModel(speedLimitData[i]);
                                AddChildToSpeedLimitAttributeList(attributeVM, i);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds enabled segment-attribute view models in data-model order through
        /// AddChildToEnabledAttributeList.
        /// </summary>
        private void InitializeEnabledSegmentAttributeXYVMs()
        {
            if (node.attributes.enabled != null
                && node.attributes.enabled.SegmentAttributeXY != null)
            {
                SegmentAttributeXY[] attributes = node.attributes.enabled.SegmentAttributeXY;
                for (int i = 0; i < attributes.Length; ++i)
                {
                    var attributeVM = TopologyObjectViewModelFactory.CreateSegmentAttributeXYViewModel(attributes[i]);
                    AddChildToEnabledAttributeList(attributeVM, i);
                }
            }
        }

        /// <summary>
        /// Same as the enabled list, but through AddChildToDisabledAttributeList.
        /// </summary>
        private void InitializeDisabledSegmentAttributeXYVMs()
        {
            if (node.attributes.disabled != null
                && node.attributes.disabled.SegmentAttributeXY != null)
            {
                SegmentAttributeXY[] attributes = node.attributes.disabled.SegmentAttributeXY;
                for (int i = 0; i < attributes.Length; ++i)
                {
                    var attributeVM = TopologyObjectViewModelFactory.CreateSegmentAttributeXYViewModel(attributes[i]);
                    AddChildToDisabledAttributeList(attributeVM, i);
                }
            }
        }

        /// <summary>
        /// Any change to any of the four child collections marks the node modified.
        /// </summary>
        private void ChildAttributeXYVMs_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            MarkModified();
        }

        /// <summary>
        /// Goes through the Width setter, so the clamping, the callback, the delta recalculation
        /// and the update of the next node all apply. Example: 3.0 m plus 0.5 gives 3.5 m when that
        /// is within MaxWidth, and a negative delta shrinks the width.
        /// </summary>
        public void ResizeLaneWidth(double delta)
        {
            Width += delta;
        }


    }
}

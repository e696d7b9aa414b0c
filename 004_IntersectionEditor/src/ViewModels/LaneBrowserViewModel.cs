/*
 * Lists the topology's lanes and lets the user add, duplicate or remove lanes and remove single
 * nodes. Once TopologyVM is set, the browser shares the topology's LaneVMs collection directly.
 * Additions go through the topology's AddChildDelegate and removals through a parent's
 * RemoveChildDelegate. New and duplicated lanes are placed relative to the highest Y of the
 * approach polygons, so they land near the existing drawing.
 */
using System.Collections;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using Caliburn.Micro;
using IntersectionEditor.ViewModels.Data;
using GuiLabs.Undo;
using Common.Properties;
using Common.Utilities;
using J2735;
using System.Collections.Generic;
using System;

namespace IntersectionEditor.ViewModels
{
	[Export(typeof(LaneBrowserViewModel))]
	[PartCreationPolicy(CreationPolicy.NonShared)]
	public class LaneBrowserViewModel : AbstractBrowserViewModel
	{
		protected BindableCollection<GenericLaneViewModel> items;
		protected AbstractTopologyViewModel topologyVM;

		public override IEnumerable Items
		{
			get { return items; }
		}

		public override string ChildrenPath
		{
			get { return "NodeVMs"; }
		}

		protected override bool CanExecuteAdd()
		{
			// Adding needs a reference point and fewer lanes than LaneList.MAX_SIZE.
			return (TopologyVM.RefPointVM != null && TopologyVM.LaneVMs.Count < LaneList.MAX_SIZE);
		}

		protected override void ExecuteAdd()
		{
			// A new lane is a straight two-node segment from X 10 to X 40, with its Y raised by
			// three per lane ID so that successive lanes do not coincide; an ID of 2 with no
			// approaches gives Y = 10 + 6 = 16.
			double yPos = TopmostApproachY();

			// Add new lane
			var laneVM = TopologyObjectViewModelFactory.CreateGenericLaneViewModel(TopologyVM.DefaultNewLaneID, true, false);
			var firstNode = TopologyObjectViewModelFactory.CreateNodeXYViewModel(10, yPos + laneVM.LaneID * 3, TopologyVM.LaneWidth, laneVM.DataModel as GenericLane);
			var lastNode = TopologyObjectViewModelFactory.CreateNodeXYViewModel(40, yPos + laneVM.LaneID * 3, TopologyVM.LaneWidth, laneVM.DataModel as GenericLane);
			laneVM.AddChild(firstNode);
			laneVM.AddChild(lastNode);
			TopologyVM.AddChildDelegate?.Invoke(laneVM, -1);
		}

		protected override bool CanExecuteRemove()
		{
			if (items.Count <= 0 && (!(SelectedItem is GenericLaneViewModel) || !(SelectedItem is NodeXYViewModel)))
				return false;

			// A node may not be removed when its lane would drop below two nodes or when it is the
			// lane's first node. It also stays when it is the last node and a partial-intersection
			// connection either leaves from this lane or leads into it.
			var node = SelectedItem as NodeXYViewModel;
			if (node != null)
			{
				var laneVM = node.Parent as GenericLaneViewModel;
				if (laneVM.NodeVMs.Count < 3)
					return false;

				var index = node.Parent.ChildIndex(node);
				foreach (var conn in laneVM.ConnectionVMs)
				{
					if (conn.IsPartialIntersectionConnection && index == laneVM.NodeVMs.Count - 1)
						return false;
				}

				foreach (var lane in topologyVM.LaneVMs)
				{
					foreach (var conn in lane.ConnectionVMs)
					{
						if (conn.IsPartialIntersectionConnection && conn.DesLaneVM == laneVM)
						{
							if (index == laneVM.NodeVMs.Count - 1)
							{
								return false;
							}
						}
					}
				}
				
				if (index == 0)
					return false;
			}

			return true;
		}

		protected override void ExecuteRemove()
		{
			if (SelectedItem == null)
				return;

			var parent = SelectedItem.Parent;
			parent.RemoveChildDelegate(SelectedItem);

			// Only removing a lane moves the selection back to the first lane.
			if (SelectedItem is GenericLaneViewModel)
				ResetSelectedItem();
		}

		protected override bool CanExecuteDuplicate()
		{
			return (SelectedItem is GenericLaneViewModel) && CanExecuteAdd();
		}

		protected override void ExecuteDuplicate()
		{
			var laneVM = SelectedItem as GenericLaneViewModel;
			if (laneVM == null)
				return;

			var newLaneVM = laneVM.Clone() as GenericLaneViewModel;
			newLaneVM.LaneID = TopologyVM.DefaultNewLaneID;
			var nodeVMs = newLaneVM.NodeVMs;
			var offsetAmount = GenerateDefaultLaneOffsets(nodeVMs);
			var yPos = TopmostApproachY();
			// When TopmostApproachY gives 10, its value with no approach points, the copy is not
			// shifted vertically; otherwise its lowest node is moved to 5 above that Y, so a top
			// of 50 and a lowest node at 20 give a shift of 35.
			var yShift = (yPos == 10) ? 0 : yPos - BottommostNodeY(nodeVMs) + 5;
			for (int i = 0; i < nodeVMs.Count; i++)
			{
				nodeVMs[i].Y += yShift;
				nodeVMs[i].X += offsetAmount.X;
				nodeVMs[i].Y += offsetAmount.Y;
			}

			TopologyVM.AddChildDelegate?.Invoke(newLaneVM, -1);
		}

		/// <summary>
		/// Offset new portion of the lane a bit to avoid exact overlap with existing lane that was copied.
		/// </summary>
		/// <param name="nodeVMs"></param>
		/// <returns></returns>
		private Point GenerateDefaultLaneOffsets(BindableCollection<NodeXYViewModel> nodeVMs)
		{
			if (nodeVMs.Count <= 1)
				return new Point(10, 10);

			// The offset is the first segment turned by a right angle, then scaled so neither part
			// exceeds 10: a segment from (0,0) to (0,40) gives (-40, 0), which is scaled by 0.25
			// to (-10, 0); a lane with one node or none gets (10, 10).
			double xOffset = -(nodeVMs[1].Y - nodeVMs[0].Y);
			double yOffset = nodeVMs[1].X - nodeVMs[0].X;
			double scale = 1.0;

			if (Math.Abs(xOffset) > 10.0)
			{
				scale = 10.0 / Math.Abs(xOffset);
				xOffset *= scale;
				yOffset *= scale;
			}
			if (Math.Abs(yOffset) > 10.0)
			{
				scale = 10.0 / Math.Abs(yOffset);
				xOffset *= scale;
				yOffset *= scale;
			}

			return new Point(xOffset, yOffset);
		}

		public AbstractTopologyViewModel TopologyVM
		{
			get { return topologyVM; }
			set
			{
				topologyVM = value;
				// The browser holds the topology's own collection, so it follows lane changes
				// without copying, and value must not be null; Items is notified because the
				// collection instance changed.
				items = topologyVM.LaneVMs;
				if (items.Count > 0)
					SelectedItem = items[0];
				else
					SelectedItem = null;

				NotifyOfPropertyChange("Items");
			}
		}

		[ImportingConstructor]
		public LaneBrowserViewModel(IEventAggregator events)
			: base(events)
		{
		}

		public override void ResetSelectedItem()
		{
			if (items.Count > 0)
				SelectedItem = items[0];
			else
				SelectedItem = null;
		}

		private double TopmostApproachY()
		{
			var ys = new List<double>();
			foreach (var approach in TopologyVM.ApproachVMs)
			{
				foreach (var point in approach.PolygonPoints)
				{
					ys.Add(point.Y);
				}
			}
			// The highest Y over every approach polygon point, or 10 when there are no points.
			return (ys.Count == 0) ? 10 : ys.Max();
		}

		private double BottommostNodeY(BindableCollection<NodeXYViewModel> nodeVMs)
		{
			List<double> ys = new List<double>();
			for (int i = 0; i < nodeVMs.Count; i++)
			{
				ys.Add(nodeVMs[i].Y);
			}
			return (ys.Count == 0) ? 0 : ys.Min();
		}
	}
}

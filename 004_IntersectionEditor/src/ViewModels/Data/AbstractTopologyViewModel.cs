/*
 * View model for a whole intersection topology. It owns child view models for the reference point,
 * lanes, approaches, regulatory speed limits and location plan, and mirrors each add or remove
 * onto the wrapped AbstractTopology model. Any property change other than Modified or Selected,
 * and any change to the three child collections, marks it modified, which also marks its parents.
 * ClearModified works the other way and cascades down to all children. Setting EventAggregator
 * hands the aggregator to the children that exist now, and AddChild hands it to children added
 * later.
 */
using System;
using Caliburn.Micro;
using APIMapControl;
using J2735;
using System.ComponentModel;
using Common;
using Common.Attributes;
using Common.Utilities;
using IntersectionEditor.Exceptions;
using System.Linq.Expressions;
using System.Windows;

namespace IntersectionEditor.ViewModels.Data
{
	public abstract class AbstractTopologyViewModel : AbstractTopoObjectViewModel, IEditComplexChild
	{
		protected IEventAggregator eventAggregator;

		[Browsable(false)]
		public override IEventAggregator EventAggregator
		{
			get => eventAggregator;
			set
			{
				eventAggregator = value;
				if (RefPointVM != null) RefPointVM.EventAggregator = eventAggregator;
				// Only children present at this moment are updated; AddChild covers children added
				// afterwards.
				foreach (var laneVM in LaneVMs) laneVM.EventAggregator = eventAggregator;
				if (LocationPlanVM != null) LocationPlanVM.EventAggregator = eventAggregator;
				foreach (var approachVM in ApproachVMs) approachVM.EventAggregator = eventAggregator;
				foreach (var spdLmtVM in SpeedLimitVMs) spdLmtVM.EventAggregator = eventAggregator;
			}
		}

        private readonly EditSpeedLimitsViewModel editSpeedLimitsVM;

        [Browsable(false)]
        public override object DataModel
		{
			get => topology;
		}

		protected AbstractTopology topology;

		[Browsable(false)]
		public override string DisplayText
		{
			get => string.Format("{0} ({1}:{2})", Name, RegionId, Id);
		}

		public override void AddChild(ITopologyObjectViewModel childVM, int index)
		{
			// Parent and aggregator are set before the type checks, so they are already set even
			// when a duplicate returns early below.
			childVM.EventAggregator = EventAggregator;
			childVM.Parent = this;
			if (childVM is Position3DViewModel refPtVM)
			{
				if (RefPointVM == refPtVM) return;
				RefPointVM = refPtVM;
			}
			else if (childVM is GenericLaneViewModel laneVM)
			{
				if (LaneVMs.Contains(laneVM)) return;
				// A negative index appends; any other index inserts at that position in the view
				// collection, and the same index is passed on to the model.
				if (index < 0) LaneVMs.Add(laneVM); else LaneVMs.Insert(index, laneVM);
				// The lane's first node recomputes its deltas once the lane is attached, so the
				// lane must have at least one node.
				laneVM.NodeVMs[0].RecalculateDeltas();
			}
			else if (childVM is LocationPlanViewModel locPlanVM)
			{
				if (LocationPlanVM == locPlanVM) return;
				LocationPlanVM = locPlanVM;
			}
			else if (childVM is RegulatorySpeedLimitViewModel spdLmtVM)
			{
				if (SpeedLimitVMs.Contains(spdLmtVM)) return;
				if (index < 0) SpeedLimitVMs.Add(spdLmtVM); else SpeedLimitVMs.Insert(index, spdLmtVM);
			}
			else if (childVM is ApproachViewModel approachVM)
			{
				if (ApproachVMs.Contains(approachVM)) return;
				if (index < 0) ApproachVMs.Add(approachVM); else ApproachVMs.Insert(index, approachVM);
			}
			else
			{
				// An unknown type throws before the model is touched, so the view and the model
				// stay in step.
				throw new InvalidViewModelException($"Invalid child view model {childVM}");
			}
			// The model is updated after the view collections; a DataModel that is not an
			// ITopologyObject reaches the model as null.
			topology.AddChild(childVM.DataModel as ITopologyObject, index);
		}

		public override bool CanAddChild(Type childType, int index)
		{
			return true;
		}

		public override void RemoveChild(ITopologyObjectViewModel childVM)
		{
			// The model removal runs first, even for a child that the checks below then reject
			// with an exception.
			topology.RemoveChild(childVM.DataModel as ITopologyObject);
			// The reference point and the location plan are matched by reference, not by type.
			if (childVM == RefPointVM)
			{
				RefPointVM = null;
			}
			else if (childVM is GenericLaneViewModel laneVM)
			{
				LaneVMs.Remove(laneVM);
			}
			else if (childVM is ApproachViewModel approachVM)
			{
				ApproachVMs.Remove(approachVM);
			}
			else if (childVM == LocationPlanVM)
			{
				LocationPlanVM = null;
			}
			else if (childVM is RegulatorySpeedLimitViewModel spdLmtVM)
			{
				SpeedLimitVMs.Remove(spdLmtVM);
			}
			else
			{
				throw new InvalidViewModelException($"Invalid child view model {childVM}");
			}
		}

		public override int ChildIndex(ITopologyObjectViewModel childVM)
		{
			// The index comes from the model's own ordering, not from the view collections.
			return topology.ChildIndex(childVM.DataModel as ITopologyObject);
		}

		public void EditChild(IWindowManager windowManager, object editingChild)
		{
            // Reference comparison: only the SpeedLimitVMs collection itself opens the speed limit
            // dialog.
            if (editingChild == SpeedLimitVMs)
            {
				windowManager.ShowDialog(editSpeedLimitsVM, null, null);
            }
			else
			{
				Logger.GetLog().Warn($"Object {editingChild} is not a child or not editable");
			}
		} 

		[LocalizedDisplayNameAttribute("Name")]
		public string Name
		{
			get => topology.Name;
			set
			{
				topology.Name = value;
				NotifyOfPropertyChange("Name");
				// DisplayText is built from Name, so bound views must be told that it changed too.
				NotifyOfPropertyChange(PropertyUtility.GetPropertyName(() => DisplayText));
			}
		}

		[LocalizedDisplayNameAttribute("Region")]
		public ushort? RegionId
		{
			get => topology.ReferenceId.Region;
		}

		[LocalizedDisplayNameAttribute("ID")]
		public ushort Id
		{
			get => topology.ReferenceId.Id;
		}

		[LocalizedDisplayNameAttribute("Revision")]
		public byte Revision
		{
			get => topology.Revision;
			set
			{
				topology.Revision = value;
				NotifyOfPropertyChange("Revision");
			}
		}

		[LocalizedDisplayNameAttribute("CountryCode")]
		public string CountryCode
		{
			get => topology.CountryCode;
		}

		[Browsable(false)]
		public MapType MapType
		{
			get => topology.MapType;
			set
			{
				topology.MapType = value;
				NotifyOfPropertyChange("MapType");
			}
		}

		protected Position3DViewModel refPointVM;

		[Browsable(false)]
		public Position3DViewModel RefPointVM
		{
			get => refPointVM;
			set
			{
				refPointVM = value;
				NotifyOfPropertyChange("RefPointVM");
			}
		}

		[LocalizedDisplayNameAttribute("LaneWidth_m")]
		public double LaneWidth
		{
			// The model stores the width as an integer in centimetres; for example, a stored 350
			// reads as 3.5 m.
			get => (double)topology.LaneWidth / 100.0;
			set
			{
				if (!LaneWidthIsValid(value))
				{
					// Out-of-range values are ignored silently, with no notification and no model
					// change.
					return;
				}
				// Convert.ToUInt16 rounds to the nearest integer, so 3.456 m becomes 345.6 and
				// then 346 cm; the upper bound 327.67 gives 32767, which fits in a ushort.
				topology.LaneWidth = Convert.ToUInt16(value * 100.0);
				NotifyOfPropertyChange("LaneWidth");
				foreach(var laneVM in LaneVMs)
                {
					// Each lane's first node recomputes its width deltas against the new default
					// width.
					laneVM.NodeVMs[0].RecalculateDeltaWidth();
                }
			}
		}

		public bool LaneWidthIsValid(double laneWidth)
		{
			// Inclusive range from 0 to 327.67 m; the lower-bound test below repeats this check.
			if (laneWidth < 0)
			{
				return false;
			}
			double upperbound = 327.67;
			double lowerbound = 0.00;
			if (laneWidth > upperbound || laneWidth < lowerbound)
			{
				return false;
			}
			else
			{
				return true;
			}
		}

		private BindableCollection<RegulatorySpeedLimitViewModel> speedLimitVMs;

		[LocalizedDisplayNameAttribute("SpeedLimits")]
		public BindableCollection<RegulatorySpeedLimitViewModel> SpeedLimitVMs
		{
			get => speedLimitVMs;
			private set
			{
				speedLimitVMs = value;
				NotifyOfPropertyChange("SpeedLimitVMs");
			}
		}

		[Browsable(false)]
		public BindableCollection<GenericLaneViewModel> LaneVMs { get; protected set; }

		[Browsable(false)]
		public BindableCollection<ApproachViewModel> ApproachVMs { get; protected set; }

		protected LocationPlanViewModel locationPlanVM;

		[Browsable(false)]
		public LocationPlanViewModel LocationPlanVM
		{
			get => locationPlanVM;
			set
			{
				locationPlanVM = value;
				NotifyOfPropertyChange("LocationPlanVM");
			}
		}

		[Browsable(false)]
		public byte DefaultNewLaneID
		{
			get => topology.DefaultNewLaneID;
		}

		[Browsable(false)]
		public byte DefaultNewApproachID
		{
			get => topology.DefaultNewApproachID;
		}

		[Browsable(false)]
		public byte DefaultNewConnectionID
		{
			get => topology.DefaultNewConnectionID;
		}

		[Browsable(false)]
		public string TopologyFullPath { get; set; }

		public AbstractTopologyViewModel(AbstractTopology topology, string topologyFullPath)
		{
			this.topology = topology;
			this.TopologyFullPath = topologyFullPath;

			ApproachVMs = new BindableCollection<ApproachViewModel>();
			// Collections are created and hooked in the constructor, so every later add or remove
			// marks the topology modified.
			ApproachVMs.CollectionChanged += ApproachVMs_CollectionChanged;
			LaneVMs = new BindableCollection<GenericLaneViewModel>();
			LaneVMs.CollectionChanged += LaneVMs_CollectionChanged;
			SpeedLimitVMs = new BindableCollection<RegulatorySpeedLimitViewModel>();
			SpeedLimitVMs.CollectionChanged += SpeedLimitVMs_CollectionChanged;

            editSpeedLimitsVM = new EditSpeedLimitsViewModel(this);

			// Subscribed last, so the setup steps above raise no spurious modified marks.
			this.PropertyChanged += OnPropertyChanged;
		}

		/// <summary>
		/// Clears this object's flag and the flags of all its children, approaches included.
		/// </summary>
		public override void ClearModified()
		{
			base.ClearModified();
			RefPointVM?.ClearModified();
			foreach(var laneVM in LaneVMs) laneVM.ClearModified();
			foreach(var speedLmtVM in SpeedLimitVMs) speedLmtVM.ClearModified();
			foreach(var approachVM in ApproachVMs) approachVM.ClearModified();
			LocationPlanVM?.ClearModified();
		}

		private void ApproachVMs_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
		{
            MarkModified();
        }

		private void SpeedLimitVMs_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
		{
            MarkModified();
        }

		private void LaneVMs_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
		{
            MarkModified();
        }

		private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Same filter as MarkModifiedOnPropertyChanged: without it, raising Modified would
			// call MarkModified again and again.
			if (e.PropertyName.Equals(PropertyUtility.GetPropertyName(() => Modified)) ||
				e.PropertyName.Equals(PropertyUtility.GetPropertyName(() => Selected)))
			{
				return;
			}
			MarkModified();
		}

		/// <summary>
		/// Names must follow file-name rules and use printable ASCII characters only.
		/// </summary>
		public static bool ValidateName(string name)
		{
			return FileAndDirectoryNameUtility.IsValidFileNameWithPrintableAsciiCharactersOnly(name);
		}
	}
}

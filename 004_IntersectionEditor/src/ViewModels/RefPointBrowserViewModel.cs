/*
 * Shows the topology's single reference point and adds or removes it. Adding does not build the
 * point here; it publishes an AddDefaultRefPointEventMessage for another handler. Removing asks
 * for confirmation and goes through the parent's RemoveChildDelegate. The one-item list is rebuilt
 * whenever the topology raises a RefPointVM change.
 */
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Windows;
using Caliburn.Micro;
using Common.Properties;
using IntersectionEditor.Exceptions;
using IntersectionEditor.ViewModels.Data;
using Common.Utilities;
using IntersectionEditor.EventMessages;

namespace IntersectionEditor.ViewModels
{
	[Export(typeof(RefPointBrowserViewModel))]
	[PartCreationPolicy(CreationPolicy.NonShared)]
	public class RefPointBrowserViewModel : AbstractBrowserViewModel
	{
		protected BindableCollection<Position3DViewModel> items;
		protected AbstractTopologyViewModel topologyVM;

		public override IEnumerable Items
		{
			get { return items; }
		}

		protected override bool CanExecuteAdd()
		{
			return (TopologyVM.RefPointVM == null);
		}

		protected override void ExecuteAdd()
		{
			// A second reference point is rejected with an exception, even if the command is
			// invoked while it is disabled.
			if (TopologyVM.RefPointVM != null)
				throw new InvalidViewModelException("One Intersection must have only one RefPoint");

			events?.PublishOnUIThread(new AddDefaultRefPointEventMessage());
		}

		protected override bool CanExecuteRemove()
		{
			return (TopologyVM.RefPointVM != null);
		}

		protected override void ExecuteRemove()
		{
			var position3dVM = SelectedItem as Position3DViewModel;
			if (SelectedItem == null || position3dVM == null)
				return;

			var result = MessageBoxUtility.ShowConfirmYesNo(Resources.Confirm_RemovingReferencePoint);
			// Any answer but Yes leaves the point in place.
			if (result != MessageBoxResult.Yes)
				return;

			var parent = SelectedItem.Parent;
			parent.RemoveChildDelegate(SelectedItem);

			ResetSelectedItem();
		}
		
		public AbstractTopologyViewModel TopologyVM {
			get { return topologyVM; }
			set {
				// Unhooking the old topology stops its RefPointVM changes from rebuilding this
				// list; value must not be null.
				if (topologyVM != null)
				{
					topologyVM.PropertyChanged -= TopologyVM_PropertyChanged;
				}
				topologyVM = value;
				topologyVM.PropertyChanged += TopologyVM_PropertyChanged;
				RebuildBrowserList();
			}
		}

		[ImportingConstructor]
		public RefPointBrowserViewModel(IEventAggregator events)
			: base(events)
		{
			this.items = new BindableCollection<Position3DViewModel>();
		}

		public override void ResetSelectedItem()
		{
			if (items.Count > 0)
				SelectedItem = items[0];
			else
				SelectedItem = null;
		}

		void TopologyVM_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName.Equals("RefPointVM"))
				RebuildBrowserList();
		}

		private void RebuildBrowserList()
		{
			items.Clear();
			// The list holds the point only while the topology has one.
			if (topologyVM.RefPointVM != null)
				items.Add(topologyVM.RefPointVM);

			ResetSelectedItem();
		}

		public override ITopologyObjectViewModel SelectedItem
		{
			get
			{
				return base.SelectedItem;
			}
			set
			{
				// Other item types are ignored, so the selection can only be null or the reference
				// point.
				if (value == null || value is Position3DViewModel)
				{
					base.SelectedItem = value;
				}
			}
		}
	}
}

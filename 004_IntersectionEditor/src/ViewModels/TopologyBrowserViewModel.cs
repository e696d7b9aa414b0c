/*
 * Browser whose list holds one root: the current topology view model. Assigning TopologyVM
 * replaces the list contents and selects that topology. The SelectedItem override accepts only
 * null or a topology view model, so setting any other object leaves the selection unchanged.
 */
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using Caliburn.Micro;
using IntersectionEditor.ViewModels.Data;

namespace IntersectionEditor.ViewModels
{
	[Export(typeof(TopologyBrowserViewModel))]
    [System.ComponentModel.Composition.PartCreationPolicy(System.ComponentModel.Composition.CreationPolicy.NonShared)]
	public class TopologyBrowserViewModel : AbstractBrowserViewModel
	{
		protected BindableCollection<AbstractTopologyViewModel> items;

		protected AbstractTopologyViewModel topologyVM;

		public override IEnumerable Items
		{
			get => items;
		}

		public AbstractTopologyViewModel TopologyVM
		{

			get => topologyVM;
			set
			{
				topologyVM = value;
				// The list is rebuilt so that only the new topology remains as its single item.
				items.Clear();
				items.Add(topologyVM);
				SelectedItem = topologyVM;
			}
		}

		[ImportingConstructor]
		public TopologyBrowserViewModel(IEventAggregator events) : base(events)
		{
			items = new BindableCollection<AbstractTopologyViewModel>();
		}

		public override void ResetSelectedItem()
		{
			SelectedItem = TopologyVM;
		}

		public override ITopologyObjectViewModel SelectedItem
		{
			get => base.SelectedItem;
			set
			{
				// Any other object, such as a lane view model, is ignored and the current
				// selection stays as it was.
				if (value == null || value is AbstractTopologyViewModel)
				{
					base.SelectedItem = value;
				}
			}
		}
	}
}

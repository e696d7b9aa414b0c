/*
 * Provides the lane toolbar, whose three commands each switch the editor's interaction behavior by
 * publishing a BehaviorChangeEventMessage on the UI thread: node selection, ingress lane drawing
 * or egress lane drawing. The attribute metadata of this type's command properties is gathered
 * once in the static constructor and shared by every instance, and each instance builds its item
 * list from it.
 */
using System.ComponentModel.Composition;
using System.Reflection;
using System.Windows.Input;
using Caliburn.Micro;
using Common.Attributes;
using Common.ViewModels;
using IntersectionEditor.EventMessages;

namespace IntersectionEditor.ViewModels
{
	[Export(typeof(LaneToolBarViewModel))]
	[PartCreationPolicy(CreationPolicy.NonShared)]
	public class LaneToolBarViewModel : BaseContextToolBarViewModel
	{
		private static readonly System.Collections.Generic.IReadOnlyDictionary<PropertyInfo, System.Tuple<ToolBarItemAttribute, ToggleGroupAttribute>> ToolBarMetadata;
		static LaneToolBarViewModel()
		{
			ToolBarMetadata = SearchForToolBarMetadata(typeof(LaneToolBarViewModel));
		}


		/// <summary>
		/// All three commands share toggle group 1.
		/// </summary>
		[ToolBarItemAttribute("SelectNode", "SpacebarHint", "pack://application:,,,/UIStyle;component/Icons/cursor_arrow_24.png", 1, false)]
		[ToggleGroupAttribute(1)]
		public ICommand SelectNodeCommand { get; private set; }

		[ToolBarItemAttribute("CreateNewIngressLane", "SpacebarHint", "pack://application:,,,/UIStyle;component/Icons/entry_lane_24.png", 10, false)]
		[ToggleGroupAttribute(1)]
		public ICommand CreateIngressLaneCommand { get; private set; }

		[ToolBarItemAttribute("CreateNewEgressLane", "SpacebarHint", "pack://application:,,,/UIStyle;component/Icons/exit_lane_24.png", 11, false)]
		[ToggleGroupAttribute(1)]
		public ICommand CreateEgressLaneCommand { get; private set; }

		[ImportingConstructor]
		public LaneToolBarViewModel(IEventAggregator events)
			:base(events)
		{
			// Item view models are built from the shared static metadata, so the reflection is not
			// repeated for each instance.
			InitToolbarItemVMList(ToolBarMetadata);
		}

		private void ExecuteSelectNode()
		{
			events.PublishOnUIThread(new BehaviorChangeEventMessage(BehaviorType.NodeBehavior));
		}

		private void ExecuteCreateIngressLane()
		{
			events.PublishOnUIThread(new BehaviorChangeEventMessage(BehaviorType.IngressLaneDrawer));
		}

		private void ExecuteCreateEgressLane()
		{
			events.PublishOnUIThread(new BehaviorChangeEventMessage(BehaviorType.EgressLaneDrawer));
		}
	}
}

/*
 * Provides the location plan toolbar, whose two commands switch the editor's interaction behavior
 * by publishing a BehaviorChangeEventMessage on the UI thread. One command selects resizing and
 * rotating the plan, and the other selects changing its longitude and latitude. Attribute metadata
 * for the command properties is collected once per type in the static constructor, and each
 * instance uses it to build its items.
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
	[Export(typeof(LocationPlanToolBarViewModel))]
	[PartCreationPolicy(CreationPolicy.NonShared)]
	public class LocationPlanToolBarViewModel : BaseContextToolBarViewModel
	{
		private static readonly System.Collections.Generic.IReadOnlyDictionary<PropertyInfo, System.Tuple<ToolBarItemAttribute, ToggleGroupAttribute>> ToolBarMetadata;

		static LocationPlanToolBarViewModel()
		{
			ToolBarMetadata = SearchForToolBarMetadata(typeof(LocationPlanToolBarViewModel));
		}

		[ToolBarItemAttribute("ResizeAndRotateLocationPlan", "SpacebarHint", "pack://application:,,,/UIStyle;component/Icons/cursor_arrow_24.png", 10, false)]
		[ToggleGroupAttribute(1)]
		public ICommand ResizeAndRotateLocationPlanCommand { get; private set; }

		/// <summary>
		/// Both commands share toggle group 1.
		/// </summary>
		[ToolBarItemAttribute("ChangeLongLatLocationPlan", "SpacebarHint", "pack://application:,,,/UIStyle;component/Icons/move_24.png", 10, false)]
		[ToggleGroupAttribute(1)]
		public ICommand LongLatLocationPlanCommand { get; private set; }

		[ImportingConstructor]
		public LocationPlanToolBarViewModel(IEventAggregator events)
			:base(events)
		{
			InitToolbarItemVMList(ToolBarMetadata);
		}

		private void ExecuteResizeAndRotateLocationPlan()
		{
			// Because the message is published on the UI thread, subscribers that touch the view
			// run there.
			events.PublishOnUIThread(new BehaviorChangeEventMessage(BehaviorType.LocationPlanManipulator));
		}

		private void ExecuteLongLatLocationPlan()
		{
			events.PublishOnUIThread(new BehaviorChangeEventMessage(BehaviorType.LocationPlanLongLatManipulator));
		}
	}
}

/*
 * Main toolbar view model. It exposes the command properties and the flags for hidden lane IDs and
 * ruler mode, and its Execute methods only publish request messages for other components to act
 * on. It keeps one context toolbar for each of five object types and swaps SelectedToolBarVM when
 * an object type is chosen. When behavior-change messages arrive, it clears every item in the
 * current context toolbar and then checks the item that matches the new behavior.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Input;
using Caliburn.Micro;
using Common.ViewModels;
using GuiLabs.Undo;
using IntersectionEditor.EventMessages;
using IntersectionEditor.ViewModels.Data;
using J2735.Models;

namespace IntersectionEditor.ViewModels
{
    [Export(typeof(ToolBarViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class ToolBarViewModel 
        : BaseViewModel, 
		IHandle<ObjectTypeSelectionEventMessage>,
		IHandle<BehaviorChangeEventMessage>,
        IHandle<HideLaneIDReverseEventMessage>,
        IHandle<HotkeyEventMessage>
	{
		private bool isLaneIDHidden = false;
		public bool IsLaneIDHidden
		{
			get => isLaneIDHidden;
			set
			{
				isLaneIDHidden = value;
				NotifyOfPropertyChange("IsLaneIDHidden");
			}
		}

		private bool isDrawingRulerModeOn = false;
		public bool IsDrawingRulerModeOn
		{
			get => isDrawingRulerModeOn;
			set
			{
				isDrawingRulerModeOn = value;
				NotifyOfPropertyChange("IsDrawingRulerModeOn");
			}
		}
		public ICommand SaveCommand { get; private set; }
		public ICommand ImportCommand { get; private set; }
		public ICommand MergeImportCommand { get; private set; }
		public ICommand ExportCommand { get; private set; }
		public ICommand CheckCommand { get; private set; }
		public ICommand UndoCommand { get; private set; }
		public ICommand RedoCommand { get; private set; }
		public ICommand GoRefCommand { get; private set; }
		public ICommand HideLaneIDCommand { get; private set; }
		public ICommand RulerModeCommand { get; private set; }

		/// <summary>
		/// Keyed by object type; a type with no entry leaves the context toolbar null.
		/// </summary>
		private Dictionary<ObjectType, BaseContextToolBarViewModel> toolBarViewModelDict;

		private BaseContextToolBarViewModel selectedToolBarVM;

		public BaseContextToolBarViewModel SelectedToolBarVM
		{
			get => selectedToolBarVM;
			set
			{
				selectedToolBarVM = value;
				NotifyOfPropertyChange("SelectedToolBarVM");
			}
		}

		[ImportingConstructor]
		public ToolBarViewModel(IEventAggregator events,
			[Import]RefPointToolBarViewModel refPointToolBarVM,
			[Import]LaneToolBarViewModel laneToolBarVM,
			[Import]ConnectionToolBarViewModel connectionToolBarVM,
			[Import]LocationPlanToolBarViewModel locationPlanToolBarVM,
            [Import]ApproachToolBarViewModel approachToolBarVM) : base(events)
		{

			toolBarViewModelDict = new Dictionary<ObjectType, BaseContextToolBarViewModel>();
            toolBarViewModelDict[ObjectType.ReferencePoint] = refPointToolBarVM;
            toolBarViewModelDict[ObjectType.Lane] = laneToolBarVM;
            toolBarViewModelDict[ObjectType.Connection] = connectionToolBarVM;
            toolBarViewModelDict[ObjectType.LocationPlan] = locationPlanToolBarVM;
            toolBarViewModelDict[ObjectType.Approach] = approachToolBarVM;
		}

		private void ExecuteSave()
		{
			PublishOnUIThread(new SaveTopologyEventMessage());
		}

		private void ExecuteImport()
		{
			PublishOnUIThread(new ImportEventMessage());
		}

		private void ExecuteMergeImport()
		{
			PublishOnUIThread(new MergeImportEventMessage());
		}

		private void ExecuteExport()
		{
			PublishOnUIThread(new ExportKmlEventMessage());
		}

		private void ExecuteCheck()
		{
			PublishOnUIThread(new CheckTopologyEventMessage() { Source = this });
		}

		private void ExecuteGoRef()
		{
			PublishOnUIThread(new GoToRefPointEventMessage());
		}

		private void ExecuteUndo()
		{
			PublishOnUIThread(new UndoMessage());
		}

		private void ExecuteRedo()
		{
			PublishOnUIThread(new RedoMessage());
		}

		private void ExecuteHideLaneID()
		{
			// It publishes the current flag value, so callers must toggle IsLaneIDHidden first.
			var message = new HideLaneIDEventMessage
			{
				IsLaneIDHidden = isLaneIDHidden
			};
			PublishOnUIThread(message);
		}

		private void ExecuteRulerMode()
		{
			var message = new BehaviorChangeEventMessage(BehaviorType.RulerDrawer);
			PublishOnUIThread(message);
		}
		public void Handle(HotkeyEventMessage message)
		{
			// Only the H key is handled: it toggles the flag and broadcasts the new state.
			if (message.InputKey == Key.H)
			{
				IsLaneIDHidden = !isLaneIDHidden;
				ExecuteHideLaneID();
			}
		}

		/// <summary>
		/// Expects the caller to have unchecked all items already, as
		/// Handle(BehaviorChangeEventMessage) does. Ruler mode returns with nothing checked. For
		/// example, EgressLaneDrawer checks the third item when there are at least three items, but
		/// with only two it falls to the final branch and checks the second item. A toolbar with a
		/// single item always gets its first item checked.
		/// </summary>
		private void SelectBarItem(BehaviorType behaviorType)
		{
			if (SelectedToolBarVM == null || behaviorType == BehaviorType.RulerDrawer)
			{
				return;
			}
			List<ToolbarItemViewModel> items = SelectedToolBarVM.ToolbarItemVMList.ToList();
			if ((behaviorType == BehaviorType.RefPointBehavior ||
				items.Count == 1 ||
				behaviorType == BehaviorType.NodeBehavior ||
				behaviorType == BehaviorType.ConnectionBehavior ||
                behaviorType == BehaviorType.ApproachBehavior) ||
				behaviorType == BehaviorType.LocationPlanManipulator)
			{
				//For ref pt, location plan, when only the first item is in toolbar, it is only one that is checked
				//Or for node behavior, connection behavior, the first item (i.e., Select) is checked
				items[0].IsChecked = true;
			}
			else if (behaviorType == BehaviorType.EgressLaneDrawer &&
				items.Count >= 3)
			{
				items[2].IsChecked = true;
			}
			else if (behaviorType == BehaviorType.RefPointCreator &&
				items.Count >= 3)
			{
				items[2].IsChecked = true;
			}
			else if (behaviorType == BehaviorType.PartialIntersectionConnectionDrawer &&
				items.Count >= 3)
			{
				items[2].IsChecked = true;
			}
			else
			{
				items[1].IsChecked = true;
			}
		}

		public void Handle(ObjectTypeSelectionEventMessage message)
		{
			// An unknown object type sets the toolbar to null, so SelectBarItem later does
			// nothing.
			if (toolBarViewModelDict.ContainsKey(message.ObjectType))
			{
				SelectedToolBarVM = toolBarViewModelDict[message.ObjectType];
				List<ToolbarItemViewModel> items = SelectedToolBarVM.ToolbarItemVMList.ToList();
				// Choosing an object type resets the toolbar to its first item, whatever was
				// checked before.
				if (items.Count > 0)
				{
					//When selecting object type, always check the Select mode
					items.ForEach(x => x.IsChecked = false);
					items[0].IsChecked = true;
				}
			}
			else
			{
				SelectedToolBarVM = null;
			}
		}

		public void Handle(BehaviorChangeEventMessage message)
		{
			// Ruler mode ends up on exactly when the new behavior is RulerDrawer.
			if (message.Behavior != BehaviorType.RulerDrawer)
			{
				IsDrawingRulerModeOn = false;
			}
			if (message.Behavior == BehaviorType.RulerDrawer)
			{
				IsDrawingRulerModeOn = true;
			}

			// Every item is cleared first, so that SelectBarItem leaves at most one item checked.
			SelectedToolBarVM?.ToolbarItemVMList.ToList().ForEach(x => x.IsChecked = false);
			SelectBarItem(message.Behavior);
		}

		public void Handle(HideLaneIDReverseEventMessage message)
		{
			// Only the flag is reset; no HideLaneIDEventMessage is published here.
			IsLaneIDHidden = false;
		}
	}
}

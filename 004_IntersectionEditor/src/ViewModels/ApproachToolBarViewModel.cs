/*
 * Provides the toolbar for approach editing, with a select tool and a create tool in the same
 * toggle group. The toolbar items come from attribute metadata on the two command properties,
 * gathered by reflection and turned into item view models in the constructor. Its two private
 * Execute methods each publish a behavior change on the UI thread, switching the editor to
 * ApproachBehavior for selecting or ApproachDrawer for drawing new approaches.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Reflection;
using System.Windows.Input;
using Caliburn.Micro;
using Common.Attributes;
using Common.ViewModels;
using IntersectionEditor.EventMessages;

namespace IntersectionEditor.ViewModels
{
   /// <summary>
   /// Edit Mode toolbar for objects approach.
   /// </summary>
   [Export(typeof(ApproachToolBarViewModel))]
   [PartCreationPolicy(CreationPolicy.NonShared)]
   public class ApproachToolBarViewModel : BaseContextToolBarViewModel
  {
    #region Private Members
    /// <summary>
    /// Static, so the reflection scan of the attributes runs once for the type rather than for
    /// every toolbar instance.
    /// </summary>
    private static readonly IReadOnlyDictionary<PropertyInfo, System.Tuple<ToolBarItemAttribute, ToggleGroupAttribute>>
      ToolBarMetadata =
        SearchForToolBarMetadata(typeof(ApproachToolBarViewModel));
    #endregion

    #region Properties

    /// <summary>
    /// Select Approach Property
    /// </summary>
    [ToolBarItemAttribute("SelectApproach", "SpacebarHint",
     "pack://application:,,,/UIStyle;component/Icons/cursor_arrow_24.png", 0.0, false)]
    [ToggleGroup(1, true)]
    public ICommand SelectApproachCommand { get; private set; }

    /// <summary>
    /// Add Approach Property
    /// </summary>
    [ToolBarItemAttribute("CreateNewApproach", "SpacebarHint",
     "pack://application:,,,/UIStyle;component/Icons/roadsection_24.png", 10, false)]
    [ToggleGroup(1, false)]
    public ICommand CreateApproachCommand { get; private set; }
    #endregion

    [ImportingConstructor]
    public ApproachToolBarViewModel(IEventAggregator events) : base(events)
    {
      this.InitToolbarItemVMList(ToolBarMetadata);
    }

    #region Command Execution

    private void ExecuteCreateApproach()
    {
      // Other parts of the editor listening for BehaviorChangeEventMessage switch to the approach
      // drawing behavior.
      events.PublishOnUIThread(new BehaviorChangeEventMessage(BehaviorType.ApproachDrawer));
    }

    private void ExecuteSelectApproach()
    {
      events.PublishOnUIThread(new BehaviorChangeEventMessage(BehaviorType.ApproachBehavior));
    }
    #endregion
  }
}

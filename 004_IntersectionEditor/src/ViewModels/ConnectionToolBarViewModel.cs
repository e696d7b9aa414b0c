/*
 * Defines the connection editing toolbar: three commands, each described by ToolBarItem and
 * ToggleGroup attributes, that publish a BehaviorChangeEventMessage on the UI thread to switch the
 * canvas between selecting connections, drawing connections and drawing partial-intersection
 * connections. The attribute metadata is read once per type by reflection in the static
 * constructor, and every instance builds its toolbar items from that shared dictionary.
 */
using System.ComponentModel.Composition;
using System.Windows.Input;
using Common.Attributes;
using Common.ViewModels;
using Caliburn.Micro;
using System.Collections.Generic;
using System.Reflection;
using IntersectionEditor.EventMessages;
using DevExpress.Xpf.Bars;

namespace IntersectionEditor.ViewModels
{
    [Export(typeof(ConnectionToolBarViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class ConnectionToolBarViewModel : BaseContextToolBarViewModel
    {
        /// <summary>
        /// Maps each command property to its toolbar and toggle-group attributes; it is filled once
        /// and shared by all instances.
        /// </summary>
        private static readonly IReadOnlyDictionary<PropertyInfo, System.Tuple<ToolBarItemAttribute, ToggleGroupAttribute>> ToolBarMetadata;
        static ConnectionToolBarViewModel()
        {
            ToolBarMetadata = SearchForToolBarMetadata(typeof(ConnectionToolBarViewModel));
        }

        /// <summary>
        /// All three commands are in toggle group 1. This one has order 0, so it comes before the
        /// two creation tools at order 10, and it is the only one whose second ToggleGroup argument
        /// is true.
        /// </summary>
        [ToolBarItem("SelectConnection", "SpacebarHint", "pack://application:,,,/UIStyle;component/Icons/cursor_arrow_24.png", 0, false, BarItemDisplayMode.Default)]
        [ToggleGroup(1, true)]
        public ICommand SelectConnectionCommand { get; private set; }

        [ToolBarItem("CreateNewConnection", "SpacebarHint", "pack://application:,,,/UIStyle;component/Icons/link_24.png", 10, false, BarItemDisplayMode.Default)]
        [ToggleGroup(1, false)]
        public ICommand CreateConnectionCommand { get; private set; }

        [ToolBarItem("CreateNewPartialIntersectionConnection", "SpacebarHint", "pack://application:,,,/UIStyle;component/Icons/black-link_24.png", 10, false, BarItemDisplayMode.Default)]
        [ToggleGroup(1, false)]
        public ICommand CreatePartialIntersectionConnectionCommand { get; private set; }

        #region Initialization
        [ImportingConstructor]
        public ConnectionToolBarViewModel(IEventAggregator events) : base(events)
        {
            // Builds this instance's toolbar item list from the static metadata, which the static
            // constructor has already filled.
            InitToolbarItemVMList(ToolBarMetadata);
        }
        #endregion Initialization

        #region Toolbar Functionality

        private void ExecuteCreateConnection()
        {
            // Switches the active behavior to the connection creator; the subscribers to
            // BehaviorChangeEventMessage then handle the switch.
            events.PublishOnUIThread(new BehaviorChangeEventMessage(BehaviorType.ConnectionCreator));
        }
        private void ExecuteCreatePartialIntersectionConnection()
        {
            // Same as above, but selects the partial-intersection drawing behavior.
            events.PublishOnUIThread(new BehaviorChangeEventMessage(BehaviorType.PartialIntersectionConnectionDrawer));
        }
        private void ExecuteSelectConnection()
        {
            // Returns the canvas to the connection behavior used for selecting.
            events.PublishOnUIThread(new BehaviorChangeEventMessage(BehaviorType.ConnectionBehavior));
        }

        #endregion Toolbar Functionality

    }
}

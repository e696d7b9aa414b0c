/*
 * Backs the reference point toolbar: three commands, each switching the editor's active behavior
 * by publishing a BehaviorChangeEventMessage with a different BehaviorType. Toolbar items are
 * described by attributes on the command properties. A static constructor reads them once for the
 * type through SearchForToolBarMetadata, and each instance builds its item list from that shared
 * metadata.
 */
using Caliburn.Micro;
using Common.Attributes;
using Common.ViewModels;
using DevExpress.Xpf.Bars;
using IntersectionEditor.EventMessages;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Reflection;
using System.Windows.Input;

namespace IntersectionEditor.ViewModels
{
    [Export(typeof(RefPointToolBarViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class RefPointToolBarViewModel : BaseContextToolBarViewModel
    {
        #region Context Menu

        /// <summary>
        /// Shared by all instances. Maps each attributed command property to its toolbar item
        /// attribute and toggle group attribute.
        /// </summary>
        private static readonly IReadOnlyDictionary<PropertyInfo, System.Tuple<ToolBarItemAttribute, ToggleGroupAttribute>> ToolBarMetadata;

        #endregion Context Menu

        static RefPointToolBarViewModel()
        {
            ToolBarMetadata = SearchForToolBarMetadata(typeof(RefPointToolBarViewModel));
        }

        /// <summary>
        /// All three commands share toggle group 1; only this one passes true as the second
        /// ToggleGroupAttribute argument.
        /// </summary>
        [ToolBarItemAttribute(nameof(Common.Properties.Resources.SelectReferencePoint), nameof(Common.Properties.Resources.SpacebarHint), "pack://application:,,,/UIStyle;component/Icons/move_24.png")]
        [ToggleGroupAttribute(1, true)]
        public ICommand SelectRefPointCommand { get; private set; }

        /// <summary>
        /// This is the only item here that sets relativePosition, with a value of 10.
        /// </summary>
        [ToolBarItemAttribute(nameof(Common.Properties.Resources.CreateReferencePoint), nameof(Common.Properties.Resources.SpacebarHint), "pack://application:,,,/UIStyle;component/Icons/position_24.png", relativePosition: 10)]
        [ToggleGroupAttribute(1)]
        public ICommand CreateRefPointCommand { get; private set; }

        [ToolBarItemAttribute(nameof(Common.Properties.Resources.SelectAndMoveOnlyReferencePoint), nameof(Common.Properties.Resources.SpacebarHint), "pack://application:,,,/UIStyle;component/Icons/cursor_arrow_24.png")]
        [ToggleGroupAttribute(1)]
        public ICommand SelectAndMoveOnlyRefPointCommand { get; private set; }

        [ImportingConstructor]
        public RefPointToolBarViewModel(IEventAggregator events) : base(events)
        {
            // The static constructor has already filled ToolBarMetadata before any instance
            // constructor runs.
            InitToolbarItemVMList(ToolBarMetadata);
        }

        private void ExecuteCreateRefPoint()
        {
            // Each command only publishes a behavior change; the subscribers that handle the
            // message do the actual switch.
            events.PublishOnUIThread(new BehaviorChangeEventMessage(BehaviorType.RefPointCreator));
        }

        private void ExecuteSelectAndMoveOnlyRefPoint()
        {
            events.PublishOnUIThread(new BehaviorChangeEventMessage(BehaviorType.MoveOnlyRefPointBehavior));
        }

        private void ExecuteSelectRefPoint()
        {
            events.PublishOnUIThread(new BehaviorChangeEventMessage(BehaviorType.RefPointBehavior));
        }
    }
}

/*
 * Builds the object type panel: a list of groups, each holding one entry per object type, taken
 * from EnumUtils.ObjectGroupDictionary with translated names. Clicking an entry highlights it and
 * publishes an ObjectTypeSelectionEventMessage. Each entry's handler clears IsSelected unless its
 * type matches, and the list's handler records the matching entry and resets the previous one's
 * background. Toggling visibility on an entry or a group publishes an ObjectsDisplayEventMessage
 * for the affected types, and an entry toggle makes its group recompute whether it shows as
 * hidden. The list conducts the groups, each group conducts its entries, and each clears its child
 * list on deactivation.
 */
using Caliburn.Micro;
using Common;
using Common.ViewModels;
using Common.Utilities;
using IntersectionEditor.EventMessages;
using IntersectionEditor.ViewModels.Data;
using J2735.Models;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Windows.Media;
using System.Linq;

namespace IntersectionEditor.ViewModels
{
    [Export(typeof(ObjectTypeGroupListViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class ObjectTypeGroupListViewModel : BaseViewModel,
        IHandle<ObjectTypeSelectionEventMessage>
    {
        /// <summary>
        /// The entry last matched by a selection message; null until the first message arrives.
        /// </summary>
        public ObjectTypeViewModel SelectedObjTypeVM { get; set; }


        public BindableCollection<ObjectTypeGroupViewModel> ObjectTypeGroupList { get; private set; }

        [ImportingConstructor]
        public ObjectTypeGroupListViewModel(IEventAggregator events) : base(events)
        {
            InitObjectTypeGroupList();
        }

        // Create all viewmodels for object types, link them to their parent object group
        private void InitObjectTypeGroupList()
        {
            ObjectTypeGroupList = new BindableCollection<ObjectTypeGroupViewModel>();

            // Groups and their entries appear in the dictionary's enumeration order.
            foreach (var group in EnumUtils.ObjectGroupDictionary)
            {
                ObjectTypeGroupViewModel groupViewModel = new ObjectTypeGroupViewModel(events)
                {
                    Group = group.Key,
                    Name = Translator.Instance.GetText(group.Key.ToString())
                };
#pragma warning disable CA1062 // Validate arguments of public methods
                // ConductWith ties the group's activation and deactivation to this list; the
                // returned value is not needed.
                _ = groupViewModel.ConductWith(this); ;
#pragma warning restore CA1062 // Validate arguments of public methods
                ObjectTypeGroupList.Add(groupViewModel);

                foreach (var value in group.Value)
                {
                    ObjectTypeViewModel objectTypeViewModel = new ObjectTypeViewModel(events)
                    {
                        ObjType = value,
                        Name = Translator.Instance.GetText(value.ToString())
                    };
                    groupViewModel.AddObjectTypeViewModel(objectTypeViewModel);
                }
            }
        }

        protected override void OnDeactivate(bool close)
        {
            base.OnDeactivate(close);
            // After deactivation the list stays empty, because in this class only the constructor
            // fills it.
            ObjectTypeGroupList.Clear();
        }


        #region IHandle Implementation

        // Handle object type selection event
        public void Handle(ObjectTypeSelectionEventMessage message)
        {
            // First reset the background of the currently selected object type
            if (SelectedObjTypeVM != null)
            {
                // Only the background is reset here; the old entry's IsSelected is cleared by that
                // entry's own handler.
                SelectedObjTypeVM.Background = ColorCollection.White;
            }

            // The search does not stop at the first match. If several entries share the type, each
            // gets IsSelected = true and the last becomes SelectedObjTypeVM. If none matches,
            // SelectedObjTypeVM still points at the old entry, now white.
            foreach (ObjectTypeGroupViewModel objGroupVM in ObjectTypeGroupList)
            {
                foreach (ObjectTypeViewModel objTypeVM in objGroupVM.ObjectTypeVMList)
                {
                    if (objTypeVM.ObjType.Equals(message.ObjectType))
                    {
                        SelectedObjTypeVM = objTypeVM;
                        SelectedObjTypeVM.IsSelected = true;
                    }
                }
            }
        }

        #endregion IHandle Implementation
    }


    /// <summary>
    /// Group row of the panel. It owns its entries and derives its own shown or hidden state from
    /// them.
    /// </summary>
    [Export(typeof(ObjectTypeGroupViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class ObjectTypeGroupViewModel : VisibilityViewModel
    {
        public ObjectTypeGroup Group { get; set; }

        public BindableCollection<ObjectTypeViewModel> ObjectTypeVMList { get; private set; }

        [ImportingConstructor]
        public ObjectTypeGroupViewModel(IEventAggregator events) : base(events)
        {
            ObjectTypeVMList = new BindableCollection<ObjectTypeViewModel>();
            // Setting the base fields directly, rather than the properties, raises no change
            // notification during construction.
            this.isVisible = true;
            displayStateImage = "pack://application:,,,/UIStyle;component/Icons/show_16.png";
        }

        // Add object type viewmodel to group viewmodel
        public void AddObjectTypeViewModel(ObjectTypeViewModel objTypeVM)
        {
            // A null entry is ignored. The entry is conducted by this group and receives a
            // back-reference, which its ToggleVisibleState uses to call RefreshVisibleState.
            if (objTypeVM != null)
            {
                ObjectTypeVMList.Add(objTypeVM);
                _ = objTypeVM.ConductWith(this);
                objTypeVM.ObjectTypeGroupVM = this;
            }
        }

        /// <summary>
        /// The group's own state is flipped first. With notify false, only the group changes. With
        /// notify true, every entry is set to the new state and one display message covers all
        /// their types. For example, a visible group of three entries with one hidden becomes
        /// hidden, and all three entries are set hidden.
        /// </summary>
        public void ToggleVisibleState(bool notify)
        {
            UpdateVisibleState(!this.isVisible);
            if (notify)
            {
                // Update object type view model visibility states to display states
                foreach (ObjectTypeViewModel objectTypeVM in ObjectTypeVMList)
                {
                    objectTypeVM.UpdateVisibleState(isVisible);
                }

                // Notify objects with visibility of this type be updated
                ObjectsDisplayEventMessage displayEvent = new ObjectsDisplayEventMessage()
                {
                    Source = this,
                    IsVisible = isVisible,
                    ObjectTypes = ObjectTypeVMList.Select(x => x.ObjType),
                };
                base.PublishOnUIThread(displayEvent);
            }
        }

        //update group's display state it object of its child type changed
        public void RefreshVisibleState()
        {
            // The group shows as hidden only when all children are hidden, and an empty group
            // counts as hidden too (0 == 0).
            int hiddenCount = ObjectTypeVMList.Count(x => !x.IsVisible);
            // For example, with 2 of 3 entries hidden, 2 != 3, so the group shows as visible.
            if (hiddenCount == ObjectTypeVMList.Count)
            {
                UpdateVisibleState(false);
            }
            else
            {
                UpdateVisibleState(true);
            }
        }

        protected override void OnDeactivate(bool close)
        {
            base.OnDeactivate(close);
            // Clearing the list also removes the entries that RefreshVisibleState counts.
            ObjectTypeVMList.Clear();
        }
    }


    /// <summary>
    /// One selectable, hideable object type entry in a group, with an icon chosen by its ObjType.
    /// </summary>
    [Export(typeof(ObjectTypeViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class ObjectTypeViewModel : VisibilityViewModel,
        IHandle<ObjectTypeSelectionEventMessage>
    {
        #region Icon collections

        /// <summary>
        /// Unknown maps to null, so it has no icon. Assigning an ObjType missing from this
        /// dictionary throws KeyNotFoundException in the ObjType setter.
        /// </summary>
        private static readonly IReadOnlyDictionary<ObjectType, string> ObjectTypeToIconDict = new ReadOnlyDictionary<ObjectType, string>(new Dictionary<ObjectType, string>
        {
            { ObjectType.Connection,        "pack://application:,,,/UIStyle;component/Icons/link_24.png" },
            { ObjectType.Intersection,      "pack://application:,,,/UIStyle;component/Icons/intersection_24.png" },
            { ObjectType.Lane,              "pack://application:,,,/UIStyle;component/Icons/signalgroup_turnleft_24.png" },
            { ObjectType.LocationPlan,      "pack://application:,,,/UIStyle;component/Icons/layout_24.png" },
            { ObjectType.Map,               "pack://application:,,,/UIStyle;component/Icons/globe_24.png" },
            { ObjectType.ReferencePoint,    "pack://application:,,,/UIStyle;component/Icons/position_24.png" },
            { ObjectType.Approach,          "pack://application:,,,/UIStyle;component/Icons/roadsection_24.png" },
            { ObjectType.Unknown,           null }
        });

        #endregion Icon collections

        #region Field members

        private bool isSelected;
        private ObjectType objType;
        private SolidColorBrush background = ColorCollection.White;

        #endregion Field members

        #region Accessors

        /// <summary>
        /// Set only through ObjType and with no change notification. InitObjectTypeGroupList
        /// assigns ObjType in the object initializer, before the entry is added to a group.
        /// </summary>
        public string IconSource { get; private set; }

        public SolidColorBrush Background
        {
            get => background;
            set
            {
                // A notification is raised only when the brush actually changes.
                if (background != value)
                {
                    background = value;
                    NotifyOfPropertyChange(nameof(Background));
                }
            }
        }
        public bool IsSelected
        {
            get => isSelected;
            set
            {
                // A notification is raised on every assignment, even when the value is unchanged.
                isSelected = value;
                NotifyOfPropertyChange(nameof(IsSelected));
            }
        }

        public ObjectType ObjType
        {
            get => objType;
            set
            {
                objType = value;
                IconSource = ObjectTypeToIconDict[value];
            } //Assign icon source
        }

        public ObjectTypeGroupViewModel ObjectTypeGroupVM { get; set; }

        #endregion Accessors

        [ImportingConstructor]
        public ObjectTypeViewModel(IEventAggregator events) : base(events)
        {
            this.isVisible = true;
            displayStateImage = "pack://application:,,,/UIStyle;component/Icons/show_16.png";
        }

        /// <summary>
        /// The yellow highlight is applied here, before publishing, because the list's handler does
        /// not set the new entry's background. IsSelected is set after publishing, and this entry's
        /// own handler deselects only on a type mismatch.
        /// </summary>
        public void SelectObjectType()
        {
            // Highlight background, indicating object type has been selected
            Background = ColorCollection.Yellow;

            // Notify item type selection through event aggregator
            base.PublishOnUIThread(new ObjectTypeSelectionEventMessage(this));

            // Indicate the object type has been selected
            IsSelected = true;
        }

        /// <summary>
        /// Flips this entry's visibility and swaps the show or hide icon, then publishes a display
        /// message for this one type. Hiding Lane also publishes HideLaneIDReverseEventMessage.
        /// ObjectTypeGroupVM must already be set, as AddObjectTypeViewModel does, or the final call
        /// throws. Hiding a group's last visible entry turns the group hidden.
        /// </summary>
        public void ToggleVisibleState()
        {
            if (isVisible)
            {
                base.IsVisible = false;
                base.DisplayStateImage = "pack://application:,,,/UIStyle;component/Icons/hide_16.png";                
            }
            else
            {
                base.IsVisible = true;
                base.DisplayStateImage = "pack://application:,,,/UIStyle;component/Icons/show_16.png";
            }
            ObjectsDisplayEventMessage displayEvent = new ObjectsDisplayEventMessage
            {
                Source = this,
                IsVisible = isVisible,
                ObjectTypes = new List<ObjectType>() { ObjType }
            };
            base.PublishOnUIThread(displayEvent);

            if(!isVisible && ObjType == ObjectType.Lane)
                base.PublishOnUIThread(new HideLaneIDReverseEventMessage());

            //update the object type group's visibility state accordingly
            ObjectTypeGroupVM.RefreshVisibleState();
        }

        #region IHandle Implementation

        // Handle object type selection event
        public void Handle(ObjectTypeSelectionEventMessage message)
        {
            // Deselect this object type if it's not the one of the message
            if (message.ObjectType != ObjType)
                IsSelected = false;
        }
        #endregion IHandle Implementation
    }
}

/*
 * Drives the property grid for the selected topology object, filtered by the active object type.
 * An ObjectTypeSelectionEventMessage refills defaultViewModelTypeList with the view model types
 * for that type. A TopoObjectSelectedEventMessage then sets CurrentObject only when the selection
 * is null or its exact type is in that list. Grid edits pass a printable-ASCII check and go
 * through RequestPropertyChange to the object's ChangePropertyDelegate. Undo and redo messages
 * close any open cell editor on the view, and complex children are edited through
 * IEditComplexChild using the window manager.
 */
using Caliburn.Micro;
using Common;
using Common.ViewModels;
using DevExpress.Mvvm;
using DevExpress.Xpf.PropertyGrid;
using GuiLabs.Undo;
using IntersectionEditor.EventMessages;
using IntersectionEditor.ViewModels.Data;
using IntersectionEditor.Views;
using J2735.Models;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Windows;

namespace IntersectionEditor.ViewModels
{
    [Export(typeof(ObjectPropertiesViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class ObjectPropertiesViewModel : BaseViewModel,
        IHandle<TopoObjectSelectedEventMessage>,
        IHandle<UndoMessage>,
        IHandle<RedoMessage>,
        IHandle<ObjectTypeSelectionEventMessage>
    {
        readonly IWindowManager windowManager;

        /// <summary>
        /// Exact runtime types whose selections are accepted. The list is replaced on each object
        /// type selection.
        /// </summary>
        List<Type> defaultViewModelTypeList;

        #region Accessors

        ITopologyObjectViewModel currentObject;
        public ITopologyObjectViewModel CurrentObject
        {
            get { return currentObject; }
            set
            {
                currentObject = value;
                NotifyOfPropertyChange(nameof(CurrentObject));
            }
        }


        #endregion Accessors

        [ImportingConstructor]
        public ObjectPropertiesViewModel(IWindowManager windowManager, IEventAggregator events)
            : base(events)
        {
            this.windowManager = windowManager;

            // Until an object type is chosen, only intersection geometry selections reach the
            // grid.
            defaultViewModelTypeList = new List<Type> { typeof(IntersectionGeometryViewModel) };
        }

        public void RequestPropertyChange(string propertyName, object oldValue, object newValue)
        {
            // If ChangePropertyDelegate is null, the request does nothing.
            CurrentObject.ChangePropertyDelegate?.Invoke(propertyName, oldValue, newValue);
        }

        public void Handle(TopoObjectSelectedEventMessage message)
        {
            // GetType matches the exact type only, so subclasses are not accepted. A null
            // selection always passes and clears the grid. For example, with Lane active a
            // NodeXYViewModel is shown, but an ApproachViewModel is ignored and the previous
            // object stays.
            if (message.SelectedObject != null && !defaultViewModelTypeList.Contains(message.SelectedObject.GetType()))
            {
                return;
            }
            CurrentObject = message.SelectedObject;
        }

        #region Edit Complex Child


        public ICommand<object> EditCommand { get; private set; }

        private void ExecuteEdit(object editingChild)
        {
            // Only objects that implement IEditComplexChild can open a child editor. For any other
            // object, only a warning is logged.
            if (CurrentObject is IEditComplexChild complexObject)
            {
                complexObject.EditChild(windowManager, editingChild);
            }
            else
            {
                Logger.GetLog().Warn("Selected object cannot edit complex child");
            }
        }

        #endregion

        #region IHandle Implementation

        public void Handle(UndoMessage message)
        {
            // The type check guards the hard cast in ClosePropertyGridEditor, which would throw if
            // no view or a different view is attached.
            if (GetView() is ObjectPropertiesView)
            {
                ClosePropertyGridEditor();
            }
        }

        public void Handle(RedoMessage message)
        {
            if (GetView() is ObjectPropertiesView)
            {
                ClosePropertyGridEditor();
            }
        }

        // Handle object type selection event
        public void Handle(ObjectTypeSelectionEventMessage message)
        {
            // Only one object type is active at a time. A type with no case, such as
            // Map or Unknown, leaves the list empty, so every later non-null
            // selection is ignored.
            defaultViewModelTypeList.Clear(); // Clear types to re-set below according to the message
            switch (message.ObjectType)
            {
                case ObjectType.Approach:
                    defaultViewModelTypeList.Add(typeof(ApproachViewModel));
                    break;
                case ObjectType.ReferencePoint:
                    defaultViewModelTypeList.Add(typeof(Position3DViewModel));
                    break;
                case ObjectType.Connection:
                    defaultViewModelTypeList.Add(typeof(ConnectionViewModel));
                    break;
                case ObjectType.Lane:
                    defaultViewModelTypeList.Add(typeof(GenericLaneViewModel));
                    // Lane selection can also produce node points, so both view models are
                    // accepted under Lane.
                    defaultViewModelTypeList.Add(typeof(NodeXYViewModel));
                    break;
                case ObjectType.LocationPlan:
                    defaultViewModelTypeList.Add(typeof(LocationPlanViewModel));
                    break;
                case ObjectType.Intersection:
                    defaultViewModelTypeList.Add(typeof(IntersectionGeometryViewModel));
                    break;
                default:
                    break;
            }
        }

        #endregion IHandle Implementation

        #region PropertyGrid Handlers

        public void PropertyGridControl_CellValueChanging(CellValueChangingEventArgs args)
        {
            // Rows whose full path contains ".[", the form used for items inside collection
            // properties, are not forwarded.
            if (args.Row.FullPath.Contains(".["))
            {
                return;
            }
            // Rows with an empty path are ignored. Non-string values always pass. A string with
            // any character outside printable ASCII is not forwarded, and no error is raised here.
            if (!string.IsNullOrEmpty(args.Row.FullPath))
            {
                bool valueValid = true;
                // only check characters for string values
                if (args.NewValue is string newValue)
                {
                    valueValid = Common.Validation.StringValidation.ContainPrintableAsciiCharactersOnly(newValue);
                }
                if (valueValid)
                {
                    // FullPath is passed rather than Path, so a nested property is named from the
                    // root object down.
                    RequestPropertyChange(args.Row.FullPath, args.OldValue, args.NewValue);
                }
            }
        }

        public void PropertyGridControl_ValidateCell(ValidateCellEventArgs args)
        {
            // Only the Name row is validated. GenericLaneViewModel is tested first, so if it
            // derives from AbstractTopologyViewModel it still gets its own rule and message.
            object currentObj = CurrentObject;
            if (currentObj is GenericLaneViewModel)
            {
                if (nameof(GenericLaneViewModel.Name).Equals(args.Row.Path))
                {
                    // "as string" gives null for a non-string value, and ValidateName alone
                    // decides IsValid. ErrorContent is set whether or not the value is valid.
                    args.IsValid = GenericLaneViewModel.ValidateName(args.NewValue as string);
                    args.ErrorContent = Common.Properties.Resources.ErrorLaneNameIsInvalid;
                }
            }
            else if (currentObj is AbstractTopologyViewModel)
            {
                if (nameof(AbstractTopologyViewModel.Name).Equals(args.Row.Path))
                {
                    args.IsValid = AbstractTopologyViewModel.ValidateName(args.NewValue as string);
                    args.ErrorContent = string.Format(Common.Properties.Resources.InvalidName, Common.Properties.Resources.NameOfTopology);
                }
            }
        }

        public void ClosePropertyGridEditor()
        {
            // The cast throws if the attached view is not an ObjectPropertiesView, and a null view
            // fails when properties is accessed. The undo and redo handlers check the view type
            // before calling this.
            ObjectPropertiesView view = (ObjectPropertiesView)base.GetView();
            view.properties.CloseEditor();
        }

        #endregion PropertyGrid Handlers
    }
}

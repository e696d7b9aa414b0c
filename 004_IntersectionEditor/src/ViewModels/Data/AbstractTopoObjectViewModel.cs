/*
 * Base view model for objects in the intersection topology tree: it tracks a selection flag and a
 * modified flag, and leaves child handling to subclasses. Setting Selected raises a property
 * change and announces the new state on the event aggregator. MarkModified climbs the Parent
 * chain, so one edit flags every ancestor up to the root, while ClearModified here resets only
 * this object. Subclasses can hook MarkModifiedOnPropertyChanged to PropertyChanged so that any
 * data edit sets the flag.
 */
using System;
using System.ComponentModel;
using Caliburn.Micro;
using Common.ViewModels;
using Common.Utilities;
using IntersectionEditor.EventMessages;
using IntersectionEditor.Exceptions;
using Common.Attributes;
using System.Linq.Expressions;
using J2735;
using Common;
using GuiLabs.Undo;

namespace IntersectionEditor.ViewModels.Data
{
	public abstract class AbstractTopoObjectViewModel : BaseDataViewModel, ITopologyObjectViewModel
	{
		protected bool selected;

		[Browsable(false)]
		public virtual ITopologyObjectViewModel Parent { get; set; }

		[Browsable(false)]
		public abstract string DisplayText { get; }

		[Browsable(false)]
		public virtual string Tooltip
		{
			get
			{
				return null;
			}
		}

		[Browsable(false)]
		public virtual bool Selected
		{
			get => selected;
			set
			{
				selected = value;
				NotifyOfPropertyChange("Selected");
				var message = new TopoObjectSelectedEventMessage(this)
				{
					Source = this
				};
				// On deselect the message keeps this object as Source but carries no
				// SelectedObject, so listeners see that nothing is selected.
				if (!selected) message.SelectedObject = null;
				// With no aggregator set, the flag and the property change still happen, but no
				// message is sent.
				EventAggregator?.PublishOnUIThread(message);
			}
		}

		protected bool modified;

		[Browsable(false)]
		public virtual bool Modified
		{
			get => modified;
			protected set
			{
				modified = value;
				NotifyOfPropertyChange("Modified");
			}
		}

		#region Child manipulation
		public abstract void AddChild(ITopologyObjectViewModel childVM, int index = -1);

		public abstract bool CanAddChild(Type childType, int index);

		public abstract void RemoveChild(ITopologyObjectViewModel childVM);

		public abstract int ChildIndex(ITopologyObjectViewModel childVM);

		[Browsable(false)]
		public virtual Action<ITopologyObjectViewModel, int> AddChildDelegate { get; set; }

		[Browsable(false)]
		public virtual Action<ITopologyObjectViewModel> RemoveChildDelegate { get; set; }
		#endregion

		#region Property changing
		[Browsable(false)]
		public virtual Action<string, object, object> ChangePropertyDelegate { get; set; }
		#endregion

		#region Select and unselect
		[Browsable(false)]
		public virtual Action<bool, bool> SetSelectedDelegate { get; set; }
        #endregion

        public virtual void MarkModified()
        {
            Modified = true;
            // Recurses up the tree and stops at the root, whose Parent is null.
            if (Parent != null) Parent.MarkModified();
        }

        public virtual void ClearModified()
        {
            Modified = false;
        }

		protected virtual void MarkModifiedOnPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Modified and Selected must be skipped: MarkModified sets Modified, which raises
			// PropertyChanged again, so without this check the handler would call itself without
			// end; Selected is view state, not data.
			if (e.PropertyName.Equals(PropertyUtility.GetPropertyName(() => Modified)) ||
				e.PropertyName.Equals(PropertyUtility.GetPropertyName(() => Selected)))
			{
				return;
			}
			MarkModified();
		}
    }
}

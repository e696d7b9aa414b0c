// Stand-in for Caliburn.Micro: ViewAware and Screen (view hooks and the activate/deactivate/close lifecycle), written from this repository's callers.
using System;
using System.Collections.Generic;

namespace Caliburn.Micro
{
    /// <summary>
    /// A view model that knows its views. The view model binder attaches each view it binds
    /// (per context) and reports when the view is loaded and when it is laid out (ready).
    /// Views are kept as plain objects, so this class needs no WPF type.
    /// </summary>
    public class ViewAware : PropertyChangedBase
    {
        private static readonly object DefaultContext = new object();

        private readonly Dictionary<object, object> views = new Dictionary<object, object>();

        /// <summary>
        /// The view last attached for the context (null: the default view), or null.
        /// </summary>
        public virtual object GetView(object context = null)
        {
            views.TryGetValue(context ?? DefaultContext, out object view);
            return view;
        }

        internal void AttachView(object view, object context)
        {
            views[context ?? DefaultContext] = view;
            OnViewAttached(view, context);
        }

        internal void RaiseViewLoaded(object view)
        {
            OnViewLoaded(view);
        }

        internal void RaiseViewReady(object view)
        {
            OnViewReady(view);
        }

        /// <summary>
        /// Called when a view is bound to this view model, before it is shown.
        /// </summary>
        protected virtual void OnViewAttached(object view, object context)
        {
        }

        /// <summary>
        /// Called once when the view has been loaded.
        /// </summary>
        protected virtual void OnViewLoaded(object view)
        {
        }

        /// <summary>
        /// Called once when the view has been laid out for the first time.
        /// </summary>
        protected virtual void OnViewReady(object view)
        {
        }
    }

    /// <summary>
    /// A view model with a lifecycle: it is initialized on its first activation, activated and
    /// deactivated by its conductor (or by the window manager when it is shown as a window), and
    /// closed, after <see cref="CanClose"/> agreed, through <see cref="TryClose"/>.
    /// </summary>
    public class Screen : ViewAware
    {
        private string displayName;
        private object parent;
        private bool isActive;
        private bool isInitialized;

        /// <summary>
        /// Closes the window that shows this screen; set by the window manager while it is open.
        /// </summary>
        internal Action<bool?> CloseWindow;

        internal event Action Activated;

        internal event Action<bool> Deactivated;

        public virtual string DisplayName
        {
            get { return displayName; }
            set
            {
                displayName = value;
                NotifyOfPropertyChange(nameof(DisplayName));
            }
        }

        /// <summary>
        /// The conductor that holds this screen in its Items.
        /// </summary>
        public virtual object Parent
        {
            get { return parent; }
            set
            {
                parent = value;
                NotifyOfPropertyChange(nameof(Parent));
            }
        }

        public bool IsActive
        {
            get { return isActive; }
            private set
            {
                isActive = value;
                NotifyOfPropertyChange(nameof(IsActive));
            }
        }

        /// <summary>
        /// Activates the screen; the first activation also initializes it.
        /// </summary>
        internal void Activate()
        {
            if (IsActive)
            {
                return;
            }
            if (!isInitialized)
            {
                isInitialized = true;
                OnInitialize();
            }
            IsActive = true;
            OnActivate();
            Activated?.Invoke();
        }

        /// <summary>
        /// Deactivates the screen; close says it is closed for good. A screen that is not active is
        /// only deactivated again when it is being closed after having been initialized.
        /// </summary>
        internal void Deactivate(bool close)
        {
            if (!IsActive && !(close && isInitialized))
            {
                return;
            }
            OnDeactivate(close);
            IsActive = false;
            Deactivated?.Invoke(close);
        }

        /// <summary>
        /// Asks whether the screen may close and answers through the callback; by default it may.
        /// </summary>
        public virtual void CanClose(Action<bool> callback)
        {
            callback(true);
        }

        /// <summary>
        /// Closes the screen: the window showing it (setting its DialogResult when one is given),
        /// or else through the conductor holding it. Without either nothing happens.
        /// </summary>
        public virtual void TryClose(bool? dialogResult = null)
        {
            if (CloseWindow != null)
            {
                CloseWindow(dialogResult);
            }
            else if (Parent is IConductorBase conductor)
            {
                conductor.CloseItem(this);
            }
        }

        protected virtual void OnInitialize()
        {
        }

        protected virtual void OnActivate()
        {
        }

        protected virtual void OnDeactivate(bool close)
        {
        }
    }

    public static class ScreenExtensions
    {
        /// <summary>
        /// Ties the child's lifecycle to the parent's: the child is activated and deactivated
        /// together with the parent (at once if the parent is already active); when the parent
        /// closes, the child closes too and the tie ends. Returns the child.
        /// </summary>
        public static TChild ConductWith<TChild>(this TChild child, Screen parent) where TChild : Screen
        {
            if (child == null)
            {
                throw new ArgumentNullException(nameof(child));
            }
            if (parent == null)
            {
                throw new ArgumentNullException(nameof(parent));
            }

            Action activated = child.Activate;
            Action<bool> deactivated = null;
            deactivated = close =>
            {
                child.Deactivate(close);
                if (close)
                {
                    parent.Activated -= activated;
                    parent.Deactivated -= deactivated;
                }
            };
            parent.Activated += activated;
            parent.Deactivated += deactivated;

            if (parent.IsActive)
            {
                child.Activate();
            }
            return child;
        }
    }
}

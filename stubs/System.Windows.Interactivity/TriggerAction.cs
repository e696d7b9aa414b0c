// Stand-in for System.Windows.Interactivity: the action a trigger runs, written from this repository's callers.
namespace System.Windows.Interactivity
{
    /// <summary>
    /// Something a trigger does when it fires. Derived classes implement <see cref="Invoke"/>.
    /// </summary>
    public abstract class TriggerAction : DependencyObject, IAttachedObject
    {
        public DependencyObject AssociatedObject { get; private set; }

        public void Attach(DependencyObject dependencyObject)
        {
            if (ReferenceEquals(dependencyObject, AssociatedObject))
            {
                return;
            }
            if (AssociatedObject != null)
            {
                throw new InvalidOperationException("The action is already attached to another element.");
            }
            AssociatedObject = dependencyObject;
            OnAttached();
        }

        public void Detach()
        {
            if (AssociatedObject == null)
            {
                return;
            }
            OnDetaching();
            AssociatedObject = null;
        }

        /// <summary>
        /// Runs the action; parameter is what the trigger passes, usually the event arguments.
        /// </summary>
        internal void CallInvoke(object parameter)
        {
            Invoke(parameter);
        }

        protected abstract void Invoke(object parameter);

        protected virtual void OnAttached()
        {
        }

        protected virtual void OnDetaching()
        {
        }
    }
}

// Stand-in for System.Windows.Interactivity: behaviors attached to an element, written from this repository's callers.
namespace System.Windows.Interactivity
{
    /// <summary>
    /// Adds behaviour to the element it is attached to, by hooking it in <see cref="OnAttached"/>.
    /// </summary>
    public abstract class Behavior : DependencyObject, IAttachedObject
    {
        private readonly Type associatedType;

        internal Behavior(Type associatedType)
        {
            this.associatedType = associatedType;
        }

        public DependencyObject AssociatedObject { get; private set; }

        public void Attach(DependencyObject dependencyObject)
        {
            if (ReferenceEquals(dependencyObject, AssociatedObject))
            {
                return;
            }
            if (AssociatedObject != null)
            {
                throw new InvalidOperationException("The behavior is already attached to another element.");
            }
            if (dependencyObject != null && !associatedType.IsInstanceOfType(dependencyObject))
            {
                throw new InvalidOperationException(string.Format("The behavior needs a {0}.", associatedType.Name));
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

        protected virtual void OnAttached()
        {
        }

        protected virtual void OnDetaching()
        {
        }
    }

    /// <summary>
    /// A behavior for elements of type <typeparamref name="T"/>.
    /// </summary>
    public abstract class Behavior<T> : Behavior where T : DependencyObject
    {
        protected Behavior() : base(typeof(T))
        {
        }

        protected new T AssociatedObject
        {
            get { return (T)base.AssociatedObject; }
        }
    }
}

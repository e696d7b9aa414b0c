// Stand-in for System.Windows.Interactivity: the contract of objects attached to an element, written from this repository's callers.
namespace System.Windows.Interactivity
{
    /// <summary>
    /// An object that is attached to one element at a time (a trigger, a trigger action or a behavior).
    /// </summary>
    public interface IAttachedObject
    {
        DependencyObject AssociatedObject { get; }

        void Attach(DependencyObject dependencyObject);

        void Detach();
    }
}

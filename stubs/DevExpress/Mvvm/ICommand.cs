// Stand-in for DevExpress.Mvvm: the typed command interface, written from this repository's callers.
namespace DevExpress.Mvvm
{
    /// <summary>
    /// A command whose parameter has the type <typeparamref name="T"/>. View models expose it as
    /// <c>ICommand&lt;object&gt;</c> (RemoveItemCommand, EditCommand); views bind it like any
    /// <see cref="System.Windows.Input.ICommand"/>.
    /// </summary>
    public interface ICommand<T> : System.Windows.Input.ICommand
    {
        bool CanExecute(T parameter);

        void Execute(T parameter);
    }
}

// Stand-in for DevExpress.Mvvm: DelegateCommand and DelegateCommand<T>, written from this repository's callers.
using System;
using System.Reflection;

namespace DevExpress.Mvvm
{
    /// <summary>
    /// A command that runs an execute delegate, guarded by an optional can-execute delegate.
    /// </summary>
    /// <remarks>
    /// CanExecuteChanged fires on <see cref="RaiseCanExecuteChanged"/>. Where WPF's CommandManager
    /// is present, subscribers are also re-queried on its RequerySuggested event, so buttons follow
    /// state that changes at run time. CommandManager lives in PresentationCore, which is not
    /// everywhere (Mono has only WindowsBase), so it is reached by reflection and never required.
    /// </remarks>
    public class DelegateCommand<T> : ICommand<T>
    {
        private static readonly EventInfo RequerySuggested =
            Type.GetType("System.Windows.Input.CommandManager, PresentationCore, Version=4.0.0.0, Culture=neutral, PublicKeyToken=31bf3856ad364e35", false)
                ?.GetEvent("RequerySuggested");

        private readonly Action<T> execute;
        private readonly Func<T, bool> canExecute;
        private EventHandler canExecuteChanged;

        public DelegateCommand(Action<T> execute)
            : this(execute, null)
        {
        }

        public DelegateCommand(Action<T> execute, Func<T, bool> canExecute)
        {
            this.execute = execute ?? throw new ArgumentNullException(nameof(execute));
            this.canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged
        {
            add
            {
                canExecuteChanged += value;
                RequerySuggested?.AddEventHandler(null, value);
            }
            remove
            {
                canExecuteChanged -= value;
                RequerySuggested?.RemoveEventHandler(null, value);
            }
        }

        public bool CanExecute(T parameter)
        {
            return canExecute == null || canExecute(parameter);
        }

        public void Execute(T parameter)
        {
            if (CanExecute(parameter))
            {
                execute(parameter);
            }
        }

        /// <summary>
        /// Tells every subscriber to ask <see cref="CanExecute(T)"/> again.
        /// </summary>
        public void RaiseCanExecuteChanged()
        {
            canExecuteChanged?.Invoke(this, EventArgs.Empty);
        }

        bool System.Windows.Input.ICommand.CanExecute(object parameter)
        {
            return CanExecute(ToParameter(parameter));
        }

        void System.Windows.Input.ICommand.Execute(object parameter)
        {
            Execute(ToParameter(parameter));
        }

        private static T ToParameter(object parameter)
        {
            return parameter == null ? default(T) : (T)parameter;
        }
    }

    /// <summary>
    /// A command without a parameter; the parameter a view passes is ignored.
    /// </summary>
    public class DelegateCommand : DelegateCommand<object>
    {
        public DelegateCommand(Action execute)
            : this(execute, null)
        {
        }

        public DelegateCommand(Action execute, Func<bool> canExecute)
            : base(WrapExecute(execute), canExecute == null ? (Func<object, bool>)null : _ => canExecute())
        {
        }

        private static Action<object> WrapExecute(Action execute)
        {
            if (execute == null)
            {
                throw new ArgumentNullException(nameof(execute));
            }
            return _ => execute();
        }
    }
}

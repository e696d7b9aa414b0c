/*
 * Provides WPF commands built from delegates, plus helpers that run a command only when it can
 * execute. A command can refuse to run while it is already executing. Exceptions thrown by its
 * delegates are swallowed unless the static RethrowExceptions flag asks for them to be rethrown,
 * wrapped in a new exception.
 */
using System;
using System.Windows.Input;
using DevExpress.Mvvm;

namespace DevExpress.Xpf.CodeView {
	public static class RelayCommandExt {
		public static bool RethrowExceptions = false;

		/// <summary>
		/// Returns false without running when the command is null or cannot execute with this
		/// parameter.
		/// </summary>
		public static bool TryExecute<T>(this ICommand<T> command, T param) {
			if(command == null || !command.CanExecute(param))
				return false;
			command.Execute(param);
			return true;
		}
		public static bool TryExecute(this ICommand command, object param = null) {
			if(command == null || !command.CanExecute(param))
				return false;
			command.Execute(param);
			return true;
		}
		/// <summary>
		/// preventSOF sets PreventDeepRexecution, which stops a command from running again while it
		/// is still executing.
		/// </summary>
		public static ICommand<T> Command<T>(Action<T> executeAction, Predicate<T> canExecuteAction = null, bool preventSOF = false) {
			return new RelayCommand<T>(executeAction, canExecuteAction) { PreventDeepRexecution = preventSOF };
		}
		public static ICommand Command(Action<object> executeAction, Predicate<object> canExecuteAction = null, bool preventSOF = false) {
			return new RelayCommand<object>(executeAction, canExecuteAction) { PreventDeepRexecution = preventSOF };
		}
	}

	class RelayCommand<T> : ICommand<T> {
		void ShowException(Exception ex) {
			if(RelayCommandExt.RethrowExceptions)
				throw new Exception(ex.Message, ex);
		}

		readonly Action<T> execute;
		readonly Predicate<T> canExecute;

		bool executing;
		public bool PreventDeepRexecution;

		public RelayCommand(Action<T> executeAction, Predicate<T> canExecuteAction = null) {
			if(executeAction == null) {
				throw new ArgumentNullException("executeAction");
			}
			execute = executeAction;
			canExecute = canExecuteAction;
		}

		#region ICommand
		/// <summary>
		/// Hooks WPF's CommandManager.RequerySuggested, so bound controls re-query CanExecute when
		/// WPF signals it, for example after input, rather than on any event of this class.
		/// </summary>
		public event EventHandler CanExecuteChanged {
			add { CommandManager.RequerySuggested += value; }
			remove { CommandManager.RequerySuggested -= value; }
		}
		#endregion

		#region ICommand<T>
		public bool CanExecute(T parameter) {
			try {
				// Reports false while a guarded command is running, so bound controls disable for
				// that time.
				return !PreventDeepRexecution || !executing ?
					(canExecute == null || canExecute(parameter)) :
					false;
			} catch(Exception ex) {
				ShowException(ex);
				return false;
			}
		}

		public void Execute(T parameter) {
			// An ignored nested call returns before the try, so its finally does not clear the
			// flag of the call still running.
			if(PreventDeepRexecution && executing)
				return;
			try {
				executing = true;
				execute(parameter);
			} catch(Exception ex) {
				ShowException(ex);
			} finally {
				executing = false;
			}
		}
		#endregion ICommand<T>

		bool ICommand.CanExecute(object parameter) {
			// A null parameter becomes default(T), for example 0 when T is int.
			return CanExecute(parameter == null ? default(T) : (T)parameter);
		}

		void ICommand.Execute(object parameter) {
			Execute(parameter == null ? default(T) : (T)parameter);
		}
	}
}

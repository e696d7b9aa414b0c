using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Input;
using Caliburn.Micro;
using DevExpress.Mvvm;

namespace Common.ViewModels
{
    /// <summary>
    /// Base of the program's screens. It subscribes a view model that handles messages to its event
    /// aggregator, and makes every unassigned "XCommand" property live: the command runs the
    /// view model's ExecuteX method (with or without the command parameter) and asks CanExecuteX,
    /// if there is one, whether it may run. CanExecute is asked again whenever a property of the
    /// view model changes.
    /// </summary>
    public class BaseViewModel : Screen
    {
        private const string COMMAND_SUFFIX = "Command";
        private const string EXECUTE_PREFIX = "Execute";
        private const string CAN_EXECUTE_PREFIX = "CanExecute";

        /// <summary>
        /// Salt placeholder for the configuration's encrypted settings; the real key material is
        /// not part of the sources, so the settings it protects cannot be read here.
        /// </summary>
        public static byte[] TLAS = { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };

        protected IEventAggregator events;

        private readonly List<DelegateCommand<object>> commands = new List<DelegateCommand<object>>();

        public IEventAggregator EventAggregator => events;

        public BaseViewModel(IEventAggregator events)
        {
            this.events = events;
            if (this is IHandle)
            {
                events?.Subscribe(this);
            }
            CreateCommands();
            PropertyChanged += (sender, e) => commands.ForEach(command => command.RaiseCanExecuteChanged());
        }

        public void PublishOnUIThread(object message)
        {
            events?.PublishOnUIThread(message);
        }

        private void CreateCommands()
        {
            foreach (var property in GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                var setter = property.GetSetMethod(true);
                if (!property.Name.EndsWith(COMMAND_SUFFIX) || setter == null || property.GetIndexParameters().Length > 0
                    || !property.PropertyType.IsAssignableFrom(typeof(DelegateCommand<object>)) || property.GetValue(this) != null)
                {
                    continue;
                }

                var name = property.Name.Substring(0, property.Name.Length - COMMAND_SUFFIX.Length);
                var execute = FindMethod(EXECUTE_PREFIX + name);
                if (execute == null)
                {
                    continue;
                }
                var canExecute = FindMethod(CAN_EXECUTE_PREFIX + name);

                var command = new DelegateCommand<object>(
                    parameter => Invoke(execute, parameter),
                    canExecute == null ? (Func<object, bool>)null : parameter => (bool)Invoke(canExecute, parameter));
                setter.Invoke(this, new object[] { command });
                commands.Add(command);
            }
        }

        /// <summary>
        /// Finds the method by name (any case, any visibility) on this type or a base type.
        /// </summary>
        private MethodInfo FindMethod(string name)
        {
            for (var type = GetType(); type != null; type = type.BaseType)
            {
                var method = type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => string.Equals(m.Name, name, StringComparison.OrdinalIgnoreCase) && m.GetParameters().Length <= 1);
                if (method != null)
                {
                    return method;
                }
            }
            return null;
        }

        private object Invoke(MethodInfo method, object parameter)
        {
            try
            {
                return method.Invoke(this, method.GetParameters().Length == 0 ? null : new[] { parameter });
            }
            catch (TargetInvocationException ex) when (ex.InnerException != null)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
                throw;
            }
        }
    }
}

/*
 * Lets several commands share one key gesture through a single KeyBinding. When the gesture fires,
 * that binding runs the first shared command that can currently execute.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using DevExpress.Mvvm;
using DevExpress.Mvvm.Native;
using DevExpress.Utils;

namespace DevExpress.Xpf.CodeView.ViewModel
{
    public class InputMultiBinding
    {
        /// <summary>
        /// Never empty, because the constructor adds the first info.
        /// </summary>
        readonly List<InputMultiBindingCommandInfo> commands = new List<InputMultiBindingCommandInfo>(1);

        public InputBinding InputBinding { get; private set; }
        public string GestureString
        {
            get { return this.commands.First().GestureString; }
        }

        public InputMultiBinding(InputMultiBindingCommandInfo commandInfo)
        {
            Guard.ArgumentNotNull(commandInfo, nameof(commandInfo));
            var command = new DelegateCommand(this.RaiseCommands, this.CanRaiseCommands);

            // The binding uses the first info's gesture; CommandBindingProvider builds one only
            // for infos with a non-null gesture.
            this.InputBinding = new KeyBinding(command, commandInfo.KeyGesture);
            this.AddCommand(commandInfo);
        }

        public void AddCommand(InputMultiBindingCommandInfo commandinfo)
        {
            this.commands.Add(commandinfo);
        }

        void RaiseCommands()
        {
            // If two commands share Ctrl+C and the first is disabled, the second runs; nothing
            // runs when none can execute.
            this.commands.FirstOrDefault(x => x.Command.CanExecute(null)).Do(x => x.Command.Execute(null));
        }

        bool CanRaiseCommands()
        {
            return this.commands.Any(x => x.Command.CanExecute(null));
        }
    }
}

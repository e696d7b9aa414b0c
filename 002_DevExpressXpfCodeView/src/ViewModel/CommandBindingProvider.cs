/*
 * Collects named commands for a code view and turns those that have key gestures into WPF input
 * bindings. It also keeps a separate, ordered context-menu list. Commands that share a gesture are
 * merged into one InputMultiBinding, so each distinct gesture produces one KeyBinding.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using DevExpress.Mvvm;
using DevExpress.Mvvm.Native;
using DevExpress.Utils;

namespace DevExpress.Xpf.CodeView.ViewModel
{
    public class CommandBindingProvider : ViewModelBase, ICommandBindingProvider
    {
        /// <summary>
        /// Keyed by the invariant gesture string, so two infos whose gestures convert to the same
        /// text land in one entry.
        /// </summary>
        readonly Dictionary<string, InputMultiBinding> bindingsByGesture= new Dictionary<string, InputMultiBinding>();
        /// <summary>
        /// Holds each registered info in registration order, with or without a gesture; the indexer
        /// searches this list.
        /// </summary>
        readonly List<InputMultiBindingCommandInfo> commands = new List<InputMultiBindingCommandInfo>();
        readonly List<InputMultiBindingCommandInfo> contextMenu = new List<InputMultiBindingCommandInfo>();

        public IEnumerable<InputBinding> Bindings
        {
            get
            {
                return this.bindingsByGesture.Values.Select(x => x.InputBinding);
            }
        }
        /// <summary>
        /// Returns the first info with a matching name, or null if there is none; a later duplicate
        /// name is never returned.
        /// </summary>
        public InputMultiBindingCommandInfo this[string name]
        {
            get
            {
                return this.commands.FirstOrDefault(x => x.Name == name);
            }
        }

        public IList<InputMultiBindingCommandInfo> ContextMenu
        {
            get
            {
                return this.contextMenu;
            }
        }

        public static readonly string nameofContextMenu = ExpressionHelper.GetPropertyName<ICommandBindingProvider, IList<InputMultiBindingCommandInfo>>(x => x.ContextMenu);

        public void AddBinding(InputMultiBindingCommandInfo commandInfo)
        {
            Guard.ArgumentNotNull(commandInfo, nameof(commandInfo));
            // The info is added to the name list before the gesture check, so a command without a
            // gesture can still be found by name but gets no binding.
            this.commands.Add(commandInfo);
            if(commandInfo.KeyGesture == null)
                return;
            var gestureString = commandInfo.GestureString;
            InputMultiBinding binding;
            if(this.bindingsByGesture.TryGetValue(gestureString, out binding)) {
                binding.AddCommand(commandInfo);
            } else {
                this.bindingsByGesture.Add(gestureString, new InputMultiBinding(commandInfo));
            }
        }

        public void AddContextMenuCommand(InputMultiBindingCommandInfo commandInfo)
        {
            Guard.ArgumentNotNull(commandInfo, nameof(commandInfo));
            this.contextMenu.Add(commandInfo);
            // A context-menu command is also registered as an ordinary command, so it can be
            // reached by name and, if it has one, by its gesture.
            this.RaisePropertiesChanged(nameofContextMenu);
            this.AddBinding(commandInfo);
        }
    }
}

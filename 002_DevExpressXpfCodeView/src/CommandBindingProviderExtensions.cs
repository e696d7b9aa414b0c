/*
 * Shorthand overloads that wrap a command and its keyboard shortcut in an
 * InputMultiBindingCommandInfo and hand it to an ICommandBindingProvider, either as a plain input
 * binding or as a context-menu entry. Overloads without a caption reuse the name as the caption.
 * Those without modifiers build the gesture from the key alone.
 */
using System.Windows.Input;
using DevExpress.Xpf.CodeView.ViewModel;

namespace DevExpress.Xpf.CodeView {
	public static class CommandBindingProviderExtensions {
		/// <summary>
		/// The key and modifiers form one KeyGesture, for example Ctrl+C.
		/// </summary>
		public static void AddBinding(this ICommandBindingProvider commandBindingProvider, string name, string caption, ICommand command, Key key, ModifierKeys modifierKeys) {
			commandBindingProvider.AddBinding(new InputMultiBindingCommandInfo(name, caption, command, new KeyGesture(key, modifierKeys)));
		}
		/// <summary>
		/// WPF's KeyGesture throws for keys that need a modifier, such as plain letters, so this
		/// overload suits keys like F5.
		/// </summary>
		public static void AddBinding(this ICommandBindingProvider commandBindingProvider, string name, string caption, ICommand command, Key key) {
			commandBindingProvider.AddBinding(new InputMultiBindingCommandInfo(name, caption, command, new KeyGesture(key)));
		}
		/// <summary>
		/// The name doubles as the caption, so a binding named Copy is also shown as Copy.
		/// </summary>
		public static void AddBinding(this ICommandBindingProvider commandBindingProvider, string name, ICommand command, Key key, ModifierKeys modifierKeys) {
			AddBinding(commandBindingProvider, name, name, command, key, modifierKeys);
		}
		public static void AddBinding(this ICommandBindingProvider commandBindingProvider, string name, ICommand command, Key key) {
			AddBinding(commandBindingProvider, name, name, command, key);
		}
		/// <summary>
		/// Builds the gesture the same way as AddBinding, but sends the info to the provider's
		/// context-menu registration instead.
		/// </summary>
		public static void AddContextMenuCommand(this ICommandBindingProvider commandBindingProvider, string name, string caption, ICommand command, Key key, ModifierKeys modifierKeys) {
			commandBindingProvider.AddContextMenuCommand(new InputMultiBindingCommandInfo(name, caption, command, new KeyGesture(key, modifierKeys)));
		}
		public static void AddContextMenuCommand(this ICommandBindingProvider commandBindingProvider, string name, string caption, ICommand command, Key key) {
			commandBindingProvider.AddContextMenuCommand(new InputMultiBindingCommandInfo(name, caption, command, new KeyGesture(key)));
		}
		public static void AddContextMenuCommand(this ICommandBindingProvider commandBindingProvider, string name, ICommand command, Key key, ModifierKeys modifierKeys) {
			AddContextMenuCommand(commandBindingProvider, name, name, command, key, modifierKeys);
		}
		public static void AddContextMenuCommand(this ICommandBindingProvider commandBindingProvider, string name, ICommand command, Key key) {
			AddContextMenuCommand(commandBindingProvider, name, name, command, key);
		}
	}
}

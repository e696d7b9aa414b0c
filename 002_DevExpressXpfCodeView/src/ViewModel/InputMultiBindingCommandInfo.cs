/*
 * Describes one command for the binding provider: its name, caption, command and optional key
 * gesture, plus the gesture's text form used as a lookup key.
 */
using System;
using System.Windows.Input;

namespace DevExpress.Xpf.CodeView.ViewModel
{
    public class InputMultiBindingCommandInfo
    {
        Lazy<string> gestureString;

        public string Name { get; private set; }
        public string Caption { get; private set; }
        public ICommand Command { get; private set; }
        public KeyGesture KeyGesture { get; private set; }
        public string GestureString
        {
            get
            {
                return gestureString.Value;
            }
        }
        public InputMultiBindingCommandInfo(string name, ICommand command) : this(name, command, null) { }
        public InputMultiBindingCommandInfo(string name, ICommand command, KeyGesture keyGesture)
            : this(name, name, command, keyGesture) { }
        public InputMultiBindingCommandInfo(string name, string caption, ICommand command, KeyGesture keyGesture)
        {
            this.Name = name;
            this.Caption = caption;
            this.Command = command;
            this.KeyGesture = keyGesture;
            // The gesture text is computed on first read as an invariant string; the Lazy is
            // created without thread safety. The shorter constructors reuse the name as the
            // caption.
            this.gestureString = new Lazy<string>(() => new KeyGestureConverter().ConvertToInvariantString(keyGesture), false);
        }
    }
}

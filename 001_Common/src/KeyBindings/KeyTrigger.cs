using System.Windows;
using System.Windows.Input;

namespace Common.KeyBindings
{
    /// <summary>
    /// Fires its actions when <see cref="Key"/> is pressed on the associated element while exactly
    /// <see cref="Modifiers"/> are held. Created by the bootstrapper's "[Key X]" and
    /// "[Gesture Ctrl+X]" trigger syntax.
    /// </summary>
    public class KeyTrigger : System.Windows.Interactivity.TriggerBase
    {
        public Key Key { get; set; }

        public ModifierKeys Modifiers { get; set; }

        protected override void OnAttached()
        {
            base.OnAttached();
            if (AssociatedObject is UIElement element)
            {
                element.KeyDown += OnKeyDown;
            }
        }

        protected override void OnDetaching()
        {
            if (AssociatedObject is UIElement element)
            {
                element.KeyDown -= OnKeyDown;
            }
            base.OnDetaching();
        }

        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            var key = e.Key == Key.System ? e.SystemKey : e.Key;
            if (key == Key && Keyboard.Modifiers == Modifiers)
            {
                InvokeActions(e);
            }
        }
    }
}

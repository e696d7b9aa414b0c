// Stand-in for Caliburn.Micro: WindowManager, written from this repository's callers.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Data;

namespace Caliburn.Micro
{
    /// <summary>
    /// Shows a view model in a window. The view comes from ViewLocator (with the context, if any);
    /// a view that is not a Window is put into a new window sized to it. The view is bound to the
    /// view model (ViewModelBinder), settings are set on the window's properties by name, and a
    /// Screen is activated when shown, asked CanClose when the window closes, closed (deactivated)
    /// once it has closed, and can close the window with TryClose.
    /// </summary>
    public class WindowManager : IWindowManager
    {
        public virtual bool? ShowDialog(object rootModel, object context = null, IDictionary<string, object> settings = null)
        {
            return CreateWindow(rootModel, true, context, settings).ShowDialog();
        }

        public virtual void ShowWindow(object rootModel, object context = null, IDictionary<string, object> settings = null)
        {
            CreateWindow(rootModel, false, context, settings).Show();
        }

        protected virtual Window CreateWindow(object rootModel, bool isDialog, object context, IDictionary<string, object> settings)
        {
            UIElement view = ViewLocator.LocateForModel(rootModel, null, context);
            var window = view as Window;
            if (window == null)
            {
                window = new Window { Content = view, SizeToContent = SizeToContent.WidthAndHeight, DataContext = rootModel };
                if (rootModel is Screen)
                {
                    window.SetBinding(Window.TitleProperty, new Binding(nameof(Screen.DisplayName)));
                }
            }
            ViewModelBinder.Bind(rootModel, view, context);

            if (isDialog)
            {
                Window owner = Application.Current?.Windows.OfType<Window>().FirstOrDefault(w => w.IsActive);
                if (owner != null && !ReferenceEquals(owner, window))
                {
                    window.Owner = owner;
                    window.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                }
            }

            if (settings != null)
            {
                foreach (KeyValuePair<string, object> setting in settings)
                {
                    PropertyInfo property = window.GetType().GetProperty(setting.Key, BindingFlags.Public | BindingFlags.Instance);
                    if (property != null && property.CanWrite)
                    {
                        property.SetValue(window, setting.Value);
                    }
                }
            }

            if (rootModel is Screen screen)
            {
                AttachScreen(screen, window, isDialog);
            }
            return window;
        }

        private static void AttachScreen(Screen screen, Window window, bool isDialog)
        {
            System.Action<bool?> close = dialogResult =>
            {
                if (isDialog && dialogResult.HasValue)
                {
                    window.DialogResult = dialogResult;
                }
                else
                {
                    window.Close();
                }
            };
            screen.CloseWindow = close;

            window.Closing += (sender, e) =>
            {
                if (e.Cancel)
                {
                    return;
                }
                bool canClose = false;
                screen.CanClose(result => canClose = result);
                e.Cancel = !canClose;
            };
            window.Closed += (sender, e) =>
            {
                if (screen.CloseWindow == close)
                {
                    screen.CloseWindow = null;
                }
                screen.Deactivate(true);
            };

            screen.Activate();
        }
    }
}

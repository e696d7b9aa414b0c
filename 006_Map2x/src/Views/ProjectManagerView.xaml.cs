using System.Windows;
using System.Windows.Controls;
using Caliburn.Micro;
using DevExpress.Xpf.Docking;
using DevExpress.Xpf.Editors;
using Common.Ini;
using DevExpress.Xpf.Core;
using Map2x.ViewModels;
using Common.Utilities;

namespace Map2x.Views
{
    /// <summary>
    /// Interaction logic for ProjectManagerView.xaml
    /// </summary>
    public partial class ProjectManagerView : Window
    {
        
        public ProjectManagerView()
        {
            InitializeComponent();
        }

        public void BringToForeground()
        {
            // A minimized or hidden window is shown and restored before it is activated.
            if (this.WindowState == WindowState.Minimized || this.Visibility == Visibility.Hidden)
            {
                this.Show();
                this.WindowState = WindowState.Normal;
            }

            // According to some sources these steps gurantee that an app will be brought to foreground.
            this.Activate();
            // Toggling Topmost raises the window above others without leaving it pinned on top.
            this.Topmost = true;
            this.Topmost = false;
            this.Focus();
        }
    }
}

using System.Windows;

namespace Map2x.Views
{
    /// <summary>
    /// Interaction logic for RecentProjectView.xaml
    /// </summary>
    public partial class RecentProjectView : Window
    {
        public RecentProjectView()
        {
            // Loads the XAML; named elements stay null until this returns.
            InitializeComponent();
        }
    }
}

using System.Windows.Controls;

namespace Map2x.Views
{
    /// <summary>
    /// Interaction logic for ProjectToolBarView.xaml
    /// </summary>
    public partial class ProjectToolBarView : UserControl
    {
        public ProjectToolBarView()
        {
            // Loads the XAML markup; keep this as the first constructor call.
            InitializeComponent();
        }
    }
}

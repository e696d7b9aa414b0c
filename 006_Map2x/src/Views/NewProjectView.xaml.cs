using System.Windows;

namespace Map2x.Views
{
    /// <summary>
    /// Interaction logic for NewProjectView.xaml
    /// </summary>
    public partial class NewProjectView : Window
    {
        public NewProjectView()
        {
            // Must run first: it builds the window from its XAML.
            InitializeComponent();
        }
    }
}

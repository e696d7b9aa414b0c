using System.Windows;

namespace Map2x.Views
{
    /// <summary>
    /// Interaction logic for ExtractArchiveView.xaml
    /// </summary>
    public partial class ExtractArchiveView : Window
    {
        public ExtractArchiveView()
        {
            // Loads the XAML markup before any named element is used.
            InitializeComponent();
        }
    }
}

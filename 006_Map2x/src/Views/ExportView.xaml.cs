using System.Windows;

namespace Map2x.Views
{
    /// <summary>
    /// Interaction logic for ExportView.xaml
    /// </summary>
    public partial class ExportView : Window
    {
        public ExportView()
        {
            // Loads the XAML markup; keep this as the first constructor call.
            InitializeComponent();
        }
    }
}

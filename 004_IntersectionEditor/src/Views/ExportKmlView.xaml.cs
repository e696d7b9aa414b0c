using System.Windows;

namespace IntersectionEditor.Views
{
    /// <summary>
    /// ExportKmlView.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ExportKmlView : Window
    {
        /// <summary>
        /// Loads the KML export window defined in XAML.
        /// </summary>
        public ExportKmlView()
        {
            InitializeComponent();
        }
    }
}

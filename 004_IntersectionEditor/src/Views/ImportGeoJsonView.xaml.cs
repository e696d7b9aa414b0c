using System.Windows;

namespace IntersectionEditor.Views
{
    /// <summary>
    /// ImportGeoJsonView.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ImportGeoJsonView : Window
    {
        /// <summary>
        /// Loads the GeoJSON import window and its cancel button from XAML.
        /// </summary>
        public ImportGeoJsonView()
        {
            InitializeComponent();
        }
    }
}

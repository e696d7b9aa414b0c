using System.Windows;

namespace IntersectionEditor.Views
{
    /// <summary>
    /// EditNodeAttributeXYView.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class EditNodeAttributeXYView : Window
    {
        /// <summary>
        /// Loads the node attribute editing window defined in XAML.
        /// </summary>
        public EditNodeAttributeXYView()
        {
            InitializeComponent();
        }
    }
}

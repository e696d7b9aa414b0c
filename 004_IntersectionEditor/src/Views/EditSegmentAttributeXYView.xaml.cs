using System.Windows;

namespace IntersectionEditor.Views
{
    /// <summary>
    /// EditSegmentAttributeXYView.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class EditSegmentAttributeXYView : Window
    {
        /// <summary>
        /// Loads the segment attribute editing window defined in XAML.
        /// </summary>
        public EditSegmentAttributeXYView()
        {
            InitializeComponent();
        }
    }
}

using System.Windows;

namespace IntersectionEditor.Views
{
    /// <summary>
    /// EditBitStringView.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class EditBitStringView : Window
    {
        /// <summary>
        /// Loads the bit string editing window defined in XAML.
        /// </summary>
        public EditBitStringView()
        {
            InitializeComponent();
        }
    }
}

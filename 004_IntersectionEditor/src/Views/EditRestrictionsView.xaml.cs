using System.Windows;

namespace IntersectionEditor.Views
{
    /// <summary>
    /// EditRestrictionsView.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class EditRestrictionsView : Window
    {
        /// <summary>
        /// Loads the restrictions editing window defined in XAML.
        /// </summary>
        public EditRestrictionsView()
        {
            InitializeComponent();
        }
    }
}

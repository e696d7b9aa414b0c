using System.Windows;

namespace IntersectionEditor.Views
{
    /// <summary>
    /// NewLocationPlanView.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class NewLocationPlanView : Window
    {
        /// <summary>
        /// Builds the file name, position, size and rotation fields from XAML.
        /// </summary>
        public NewLocationPlanView()
        {
            InitializeComponent();
        }
    }
}

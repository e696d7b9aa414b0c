using System.Windows;

namespace IntersectionEditor.Views
{
    /// <summary>
    /// CreateConnectionView.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class CreateConnectionView : Window
    {
        /// <summary>
        /// Builds the remote lane, region and intersection fields from XAML.
        /// </summary>
        public CreateConnectionView()
        {
            InitializeComponent();
        }
    }
}

using System.Windows;
using System.Windows.Controls;

namespace IntersectionEditor.Views
{
    /// <summary>
    /// ConnectionMatrixView.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ConnectionMatrixView : UserControl
    {
        /// <summary>
        /// Builds the connection matrix grid and its table view from XAML.
        /// </summary>
        public ConnectionMatrixView()
        {
            InitializeComponent();
        }
    }
}

using System.Windows.Controls;

namespace Map2x.Views
{
    /// <summary>
    /// Interaction logic for MessageExplorerView.xaml
    /// </summary>
    public partial class MessageExplorerView : UserControl
    {
        public MessageExplorerView()
        {
            // Loads the XAML; named elements are set only after this call.
            InitializeComponent();
        }
    }
}

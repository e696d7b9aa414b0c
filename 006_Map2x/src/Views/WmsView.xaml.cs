using System.Windows;

namespace Map2x.Views
{
    public partial class WmsView : Window
    {
        /// <summary>
        /// InitializeComponent creates the service information grid, the layer list and the
        /// OK/Cancel buttons bound to WmsViewModel.
        /// </summary>
        public WmsView()
        {
            InitializeComponent();
        }
    }
}

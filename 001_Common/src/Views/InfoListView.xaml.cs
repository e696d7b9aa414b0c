/*
 * Code-behind that only loads the view's XAML through InitializeComponent.
 */
namespace Common.Views
{
    public partial class InfoListView
    {
        public InfoListView()
        {
            InitializeComponent();
        }
    }
}

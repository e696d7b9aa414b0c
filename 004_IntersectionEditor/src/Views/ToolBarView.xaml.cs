using System.Windows;
using System.Windows.Controls;

namespace IntersectionEditor.Views
{
    /// <summary>
    /// Interaction logic for ToolBarView.xaml
    /// </summary>
    public partial class ToolBarView
    {
        public ToolBarView()
        {
            // Loads the toolbar layout from XAML; this must run before the content is accessed.
            InitializeComponent();
        }
    }
}

using System.Windows;
namespace IntersectionEditor.Views
{
    /// <summary>
    /// Interaction logic for SelectLaneView.xaml
    /// </summary>
    public partial class SelectLaneView
    {
        public SelectLaneView()
        {
            // Loads the window layout from XAML; this must run before the content is accessed.
            InitializeComponent();
        }
    }
}

namespace IntersectionEditor.Views
{
    /// <summary>
    /// Interaction logic for ObjectBrowserView.xaml
    /// </summary>
    public partial class ObjectBrowserView
    {
        public ObjectBrowserView()
        {
            // Creates the browserList accordion declared in the XAML; it is null before this call.
            InitializeComponent();
        }
    }
}

namespace IntersectionEditor.Views
{
    /// <summary>
    /// Interaction logic for LocationNavigationView.xaml
    /// </summary>
    public partial class LocationNavigationView
    {
        public LocationNavigationView()
        {
            // Creates the Reset and Locate buttons declared in the XAML.
            InitializeComponent();
        }

    }
}

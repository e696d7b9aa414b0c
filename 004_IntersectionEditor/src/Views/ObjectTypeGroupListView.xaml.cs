namespace IntersectionEditor.Views
{
    /// <summary>
    /// Interaction logic for ObjectTypeGroupListView.xaml
    /// </summary>
    public partial class ObjectTypeGroupListView
    {
        public ObjectTypeGroupListView()
        {
            // Creates the ObjectTypeGroupList items control declared in the XAML before it is
            // used.
            InitializeComponent();
        }
    }
}

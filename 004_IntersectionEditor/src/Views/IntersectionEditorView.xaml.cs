namespace IntersectionEditor.Views
{
    /// <summary>
    /// Interaction logic for IntersectionEditorView.xaml
    /// </summary>
    public partial class IntersectionEditorView
    {
        public IntersectionEditorView()
        {
            // Builds the dock layout, including the floating navigation group.
            InitializeComponent();
        }
    }
}

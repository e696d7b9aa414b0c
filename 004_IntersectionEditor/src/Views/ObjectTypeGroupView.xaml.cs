/*
 * Code-behind for an object type group; its constructor only builds the UI declared in XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace IntersectionEditor.Views
{
    /// <summary>
    /// Interaction logic for ObjectTypeGroupView.xaml
    /// </summary>
    public partial class ObjectTypeGroupView
    {
        public ObjectTypeGroupView()
        {
            InitializeComponent();
        }
    }
}

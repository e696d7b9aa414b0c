/*
 * Code-behind for the object properties panel; its constructor just builds the UI declared in
 * XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace IntersectionEditor.Views
{
    /// <summary>
    /// Interaction logic for ObjectPropertiesView.xaml
    /// </summary>
    public partial class ObjectPropertiesView
    {
        public ObjectPropertiesView()
        {
            InitializeComponent();
        }
    }
}

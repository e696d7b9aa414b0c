/*
 * Code-behind for the position search view; its constructor only builds the UI declared in its
 * XAML.
 */
using IntersectionEditor.EventMessages;
using System.Windows.Controls;

namespace IntersectionEditor.Views
{
    /// <summary>
    /// Interaction logic for SearchPositionView.xaml
    /// </summary>
    public partial class SearchPositionView
    {
        public SearchPositionView()
        {
            InitializeComponent();
        }
    }
}

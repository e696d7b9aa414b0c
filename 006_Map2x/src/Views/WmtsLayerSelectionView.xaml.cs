/*
 * Code-behind for a window whose constructor only loads its XAML-defined layout through
 * InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;

namespace Map2x.Views
{
    /// <summary>
    /// Interaction logic for WmtsLayerSelectionView.xaml
    /// </summary>
    public partial class WmtsLayerSelectionView : Window
    {
        public WmtsLayerSelectionView()
        {
            InitializeComponent();
        }
    }
}

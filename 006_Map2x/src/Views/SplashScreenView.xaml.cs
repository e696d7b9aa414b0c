/*
 * Code-behind for the splash screen control; it only loads the XAML content.
 */
using System.Windows.Controls;

namespace Map2x.Views
{
    public partial class SplashScreenView : UserControl
    {
        public SplashScreenView()
        {
            InitializeComponent();
        }
    }
}

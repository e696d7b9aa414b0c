using System.Windows;
using System.Windows.Controls;

namespace Map2x.Views
{
    /// <summary>
    /// Interaction logic for SettingView.xaml
    /// </summary>
    public partial class SettingView : Window
    {
        public SettingView()
        {
            // Loads the XAML; named elements are set only after this call.
            InitializeComponent();
        }
    }
}

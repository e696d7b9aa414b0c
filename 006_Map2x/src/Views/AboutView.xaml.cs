using System.Windows;
using Common.Utilities;

namespace Map2x.Views
{
    /// <summary>
    /// Interaction logic for AboutView.xaml
    /// </summary>
    public partial class AboutView : Window
    {

        public AboutView()
        {
            // Loads the XAML; named elements stay null until this returns.
            InitializeComponent();
        }
    }
}

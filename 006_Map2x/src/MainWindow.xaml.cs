using System.Windows;

namespace Map2x
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            // Must run first: it loads the XAML and assigns the named elements.
            InitializeComponent();
        }
    }
}

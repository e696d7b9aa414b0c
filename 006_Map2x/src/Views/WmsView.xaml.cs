using System.Windows;

namespace Map2x.Views
{
    public partial class WmsView : Window
    {
        /// <summary>
        /// InitializeComponent creates the EditorConfig property grid that Caliburn.Micro binds by
        /// name.
        /// </summary>
        public WmsView()
        {
            InitializeComponent();
        }
    }
}

using System.Windows;

namespace IntersectionEditor.Views
{
  /// <summary>
  /// Interaction logic for SetMovePointLocationPlanCoordinateView.xaml
  /// </summary>
  public partial class SetMovePointLocationPlanCoordinateView
  {
    public SetMovePointLocationPlanCoordinateView()
    {
      // Loads the window layout from XAML; this must run before the content is accessed.
      InitializeComponent();
    }
  }
}

/*
 * Code-behind for the map view; its constructor only builds the component tree declared in XAML.
 */
using APIMapControl;
using DynamicGeometry;
using IntersectionEditor.Views;
using MapControl;
using System.Windows;

namespace IntersectionEditor.Views
{
    /// <summary>
    /// Interaction logic for MapView.xaml
    /// </summary>
    public partial class MapView
  {
    public MapView()
    {
      InitializeComponent();
    }
  }
}

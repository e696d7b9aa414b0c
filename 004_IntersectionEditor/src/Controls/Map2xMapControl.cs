/*
 * A map control subclass that configures its base from ConfigConstants: the static constructor
 * sets the shared OSM tile URI format, and the instance constructor passes a Google Maps API key
 * and a WMTS tile layer. Also holds a Label with a bindable IsSelected flag.
 */
using Common.Config;
using Common.ViewModels;
using IntersectionEditor.ViewModels;
using IntersectionEditor.Wmts;
using System.Windows;
using System.Windows.Controls;

namespace IntersectionEditor.Controls
{
	class Map2xMapControl : APIMapControl.MapControl
    {
		static Map2xMapControl()
		{
            // A static constructor runs once before first use, so the format is already set when
            // any instance is built.
            MapControl.MapTileLayer.OsmUriFormat = ConfigConstants.GetOSMServer(MapViewModel.SSAP, BaseViewModel.TLAS, string.Format("VNS0Lu/{0}/oSJbB2jafn2KmKJMEBNZulHlKu8Y6g9Ghq42A=", EventMessages.SelectedMapEventMessage.OSM0));
		}

		public Map2xMapControl() : base(ConfigConstants.GetGoogleMapsAPIKey(MapViewModel.SSAP, BaseViewModel.TLAS, ConfigurationSet.GetInstance().EditorConfig.GoogleMapsAPIKey, false), WmtsMapTileLayerGenerator.GenerateWmtsMapTileLayer())
		{	}
    }

    public class Map2xLabel : Label
    {
        public static readonly DependencyProperty IsSelectedProperty =
            DependencyProperty.Register("IsSelected", typeof(bool), typeof(Map2xLabel), new PropertyMetadata(false));

        public bool IsSelected
        {
            get { return (bool)GetValue(IsSelectedProperty); }
            set { SetValue(IsSelectedProperty, value); }
        }
    }
}

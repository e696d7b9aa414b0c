// Stand-in for the XAML map control library (MapControl): image layers and the WMS layer, written from this repository's callers.
namespace MapControl
{
    using System;
    using System.Net.Http;
    using System.Windows;
    using Caliburn.Micro;

    /// <summary>
    /// A base layer that shows one image for the whole view. The stand-in loads no image, so
    /// FinishLoadingImage is not raised.
    /// </summary>
    public class MapImageLayer : FrameworkElement
    {
        /// <summary>
        /// Raised when an image for the view has been loaded.
        /// </summary>
        public event EventHandler FinishLoadingImage;
    }

    /// <summary>
    /// A Web Map Service layer. It holds its request settings; no GetMap request is sent.
    /// </summary>
    public class WmsImageLayer : MapImageLayer
    {
        public Uri ServiceUri { get; set; }

        public string Layers { get; set; }

        public string Styles { get; set; }

        public string Format { get; set; }

        /// <summary>
        /// The client that requests go through when a proxy is set; null for none.
        /// </summary>
        public HttpClient ProxyClient { get; set; }

        public IEventAggregator EventAggregator { get; set; }
    }
}

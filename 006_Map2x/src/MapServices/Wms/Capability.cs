/*
 * Holds a WMS capabilities document fetched from Url, together with fields that the
 * CapabilityExtension methods fill on first request and reuse afterwards. Init blocks on an HTTP
 * GET and keeps the XML root in XElement. The extension methods parse XElement whenever their
 * cached field is empty, so Init must run before them.
 */
namespace Map2x.MapServices.Wms
{
    using System.Net.Http;
    using System.Windows;
    using System.Xml.Linq;
    using System.Collections.Generic;
    using Common.Map;
    using IntersectionEditor.Wms;

    public class Capability
    {
        public string Url { get; set; }
        public XElement XElement { get; set; }
        public MapServiceInfo WmsInfo { get; set; }
        public List<Layer> Layers { get; set; }
        public List<string> Projections { get; set; }
        public string Endpoint { get; set; }
        public string Version { get; set; }

        public List<BoundingBox> BoundingBoxes { get; set; } // in supported projections

        public void Init()
        {
            // With a null Url nothing is fetched and XElement keeps whatever value it already had.
            if (this.Url != null)
            {
                HttpClient client = new HttpClient();
                using (var stream = client.GetStreamAsync(this.Url).GetAwaiter().GetResult())
                {
                    this.XElement = XDocument.Load(stream).Root;
                }
            }
        }
    }

    public class DPoint
    {
        public double X { get; set; }

        public double Y { get; set; }
        public double Z { get; set; }
    }
}

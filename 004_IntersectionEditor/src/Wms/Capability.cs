/*
 * Holds one WMS GetCapabilities response and the values parsed from it. CapabilityExtension fills
 * the properties other than Url and XElement on first use, so Init must succeed before any of
 * those extensions run.
 */
using Common.Map;
using System.Collections.Generic;
using System.Net.Http;
using System.Windows;
using System.Xml.Linq;

namespace IntersectionEditor.Wms
{
    public class Capability
    {
        public string Url { get; set; }

        public XElement XElement { get; set; }

        public WmsInfo WmsInfo { get; set; }

        public List<Layer> Layers { get; set;}

        public List<string> Projections { get; set; }

        public string Endpoint { get; set; }

        public string Version { get; set; }

        public List<BoundingBox> BoundingBoxes { get; set; } 
        /// <summary>
        /// 获取地图服务结果
        /// </summary>
        public void Init()
        {
            if (Url == null) return;
            // Blocks the calling thread until the whole response is read. A null Url leaves
            // XElement null.
            using (var remote = new HttpClient().GetStreamAsync(Url).GetAwaiter().GetResult())
            {
                XElement = XDocument.Load(remote).Root;
            }
        }
    }
}

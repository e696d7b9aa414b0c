/*
 * Plain data for one WMS layer as GetLayers fills it: name, title, abstract, lowercased projection
 * codes and the layer's own bounding boxes.
 */
namespace Map2x.MapServices.Wms
{
    using System.Collections.Generic;
    using Common.Map;

    public class Layer
    {
        public string Name { get; set; }
        public string Title { get; set; }
        public string Abstract { get; set; }

        public List<string> Projections { get; set; }
        public List<BoundingBox> BoundingBox { get; set; }
    }
}

/*
 * One WMS layer as built by GetLayers, with lowercased projection codes and its own per-CRS
 * bounding boxes.
 */
using System.Collections.Generic;

namespace IntersectionEditor.Wms
{
    public class Layer
    {
        public string Name { get; set; }
        public string Title { get; set; }
        public string Abstract { get; set; }
        public List<string> Projections { get; set; }
        public List<Common.Map.BoundingBox> BoundingBox { get; set; }
    }
}

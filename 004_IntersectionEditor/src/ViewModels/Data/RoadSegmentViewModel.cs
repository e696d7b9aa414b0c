/*
 * Topology view model for a road segment; it adds nothing to the base topology behaviour and only
 * passes the model and file path through.
 */
using J2735;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace IntersectionEditor.ViewModels.Data
{
    public class RoadSegmentViewModel:AbstractTopologyViewModel
    {
        public RoadSegmentViewModel(AbstractTopology topology, string topologyFullPath):base(topology, topologyFullPath)
        {

        }
       
    }
}

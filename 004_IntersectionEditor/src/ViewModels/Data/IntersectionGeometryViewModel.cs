/*
 * Topology view model for intersection geometry; it passes the topology and its file path
 * unchanged to the base.
 */
using IntersectionEditor.ViewModels;
using J2735;

namespace IntersectionEditor.ViewModels.Data
{
    public class IntersectionGeometryViewModel: AbstractTopologyViewModel
    {
        public IntersectionGeometryViewModel(AbstractTopology topology, string topologyFullPath)
            : base(topology, topologyFullPath)
        {
        }
    }
}

/*
 * Describes one MAP message model: its names, export comments, ITS PDU header, MapData, traffic
 * stream configs, topology file list and bindable topologies, plus methods to write and export it.
 */
using Caliburn.Micro;
using System.Collections.Generic;
using J2735.Siemens;

namespace J2735.Models
{
    public interface IMapMessageModel
    {
        string NameWithoutSuffix { get; set; }

        string Name { get; set; }

        IExportComments ExportComments { get; set; }

        ItsPduHeader ItsPduHeader { get; set; }

        MapData MapData { get; set; }

        List<TrafficStreamConfigData> TrafficStreams { get; set; }

        List<string> TopologyFiles { get; set; }

        BindableCollection<ITopology> Topologies { get; }

        void Write(string location);

        void ExportMessageFrame(ExportParameter param);

        void ExportMAPEM(ExportParameter param);
    }
}

/*
 * Describes a project holding metadata, message file paths and bindable message models, with
 * change notification and a status; its methods reset, write, read a project file, reload a
 * topology, export and import a message.
 */
using Caliburn.Micro;
using System.Collections.Generic;
using System.ComponentModel;

namespace J2735.Models
{
    public interface IProjectModel : INotifyPropertyChanged
    {
        string ModelVersion { get; }

        string ProjectName { get; set; }

        string Location { get; set; }

        string ProjectFile { get; set; }

        string Author { get; set; }

        string City { get; set; }

        List<string> MessageFiles { get; }

        BindableCollection<IMapMessageModel> MessageModels { get; }

        ProjectStatusEnum ProjectStatus { get; set; }

        ushort Region { get; set; }

        string CountryCode { get; set; }

        void Reset();

        void Write();

        void ReadProjectFile(string location, string projectFile);

        void ReloadTopology(string topologyFile);

        void Export();

        void ImportMessageFromFile(string msgPath);
    }
}

/*
 * Wraps one MAP message model for the editor: most properties read and write fields of the model's
 * ItsPduHeader and MapData, and the four export flags are plain notifying booleans. Topologies are
 * kept twice, in the model's Topologies list and in TopologyViewModels, and AddTopology and
 * RemoveTopology change both together so they stay in step. Export writes the message frame and/or
 * MAPEM only when the model passes the plausibility check, then writes one KML file per topology
 * into the export path. Location must be set before topologies are added, because new topology
 * file paths are derived from it.
 */
using Caliburn.Micro;
using Common.Utilities;
using J2735;
using J2735.Checks;
using J2735.Models;
using J2735.Utilities;
using System.ComponentModel;
using static Common.Properties.Resources;

namespace Map2x.ViewModels
{
    public class MessageViewModel : PropertyChangedBase
    {
        private IMapMessageModel messageModel;
        /// <summary>
        /// Created once per view model and reused by every plausibility check on Export.
        /// </summary>
        private MapMessageModelCheck mapMessageModelCheck;
        private string filePath;
        private bool exportingMessageFrame;
        private bool exportingMAPEM;
        private bool exportingXER;
        private bool exportingUPER;

        public MessageViewModel(IMapMessageModel messageModel, string location, string filePath)
        {
            this.messageModel = messageModel;
            mapMessageModelCheck = new MapMessageModelCheck();
            TopologyViewModels = new BindableCollection<TopologyViewModel>();
            Location = location;
            FilePath = filePath;
        }

        public static bool ValidateNameCharacter(string newName)
        {
            // Null or empty names are rejected before the printable-ASCII file name check runs.
            if (string.IsNullOrEmpty(newName))
                return false;

            return FileAndDirectoryNameUtility.IsValidFileNameWithPrintableAsciiCharactersOnly(newName);
        }

        [Browsable(false)]
        public BindableCollection<TopologyViewModel> TopologyViewModels { get; private set; }

        #region Properties

        public string Name
        {
            get => messageModel.Name;
            set
            {
                // Both the name and the name without suffix are set to the entered value.
                messageModel.Name = value;
                messageModel.NameWithoutSuffix = value;
                NotifyOfPropertyChange(nameof(Name));
            }
        }
        /// <summary>
        /// Protocol version and message ID are read-only here; only the station ID of the header
        /// can be edited.
        /// </summary>
        public uint MapemProtocolVersion => messageModel.ItsPduHeader.protocolVersion;
        public uint MapemMessageID => messageModel.ItsPduHeader.messageID;
        public uint MapemStationID
        {
            get => messageModel.ItsPduHeader.stationID;
            set
            {
                messageModel.ItsPduHeader.stationID = value;
                NotifyOfPropertyChange(nameof(MapemStationID));
            }
        }

        public byte MsgIssueRevision
        {
            get => messageModel.MapData.msgIssueRevision;
            set
            {
                messageModel.MapData.msgIssueRevision = value;
                NotifyOfPropertyChange(nameof(MsgIssueRevision));
            }
        }

        public LayerType LayerType
        {
            get => messageModel.MapData.layerType;
            set
            {
                messageModel.MapData.layerType = value;
                NotifyOfPropertyChange(nameof(LayerType));
            }
        }

        public byte LayerID
        {
            get => messageModel.MapData.layerID;
            set
            {
                messageModel.MapData.layerID = value;
                // Assigning a layer ID also marks the optional field as present; nothing here sets
                // layerIDSpecified back to false.
                messageModel.MapData.layerIDSpecified = true;
                NotifyOfPropertyChange(nameof(LayerID));
            }
        }

        /// <summary>
        /// Plain auto property with no change notification; AddTopology reads it to build each new
        /// topology's file path.
        /// </summary>
        [Browsable(false)]
        public string Location { get; set; }

        [Browsable(false)]
        public string FilePath
        {
            get => filePath;
            set
            {
                filePath = value;
                NotifyOfPropertyChange(nameof(FilePath));
            }
        }

        [Browsable(false)]
        public bool ExportingMessageFrame
        {
            get => exportingMessageFrame;
            set
            {
                exportingMessageFrame = value;
                NotifyOfPropertyChange(nameof(ExportingMessageFrame));
            }
        }

        [Browsable(false)]
        public bool ExportingMAPEM
        {
            get => exportingMAPEM;
            set
            {
                exportingMAPEM = value;
                NotifyOfPropertyChange(nameof(ExportingMAPEM));
            }
        }

        [Browsable(false)]
        public bool ExportingXER
        {
            get => exportingXER;
            set
            {
                exportingXER = value;
                NotifyOfPropertyChange(nameof(ExportingXER));
            }
        }

        [Browsable(false)]
        public bool ExportingUPER
        {
            get => exportingUPER;
            set
            {
                exportingUPER = value;
                NotifyOfPropertyChange(nameof(ExportingUPER));
            }
        }

        #endregion

        public IMapMessageModel GetMessageModel()
        {
            return messageModel;
        }

        public void AddIntersection(ushort regionId, string countryCode, ushort id)
        {
            var intersection = J2735Factory.CreateIntersectionGeometry();
            intersection.ReferenceId.Region = regionId;
            intersection.CountryCode = countryCode;
            intersection.ReferenceId.Id = id;
            // The name is the localized Intersection text followed by id.Region and id.Id joined
            // by a hyphen.
            intersection.Name = string.Format("{0} {1}-{2}", Intersection, intersection.id.Region, intersection.id.Id);
            AddTopology(intersection);
        }

        public void AddRoadSegment(ushort regionId, ushort id)
        {
            var roadSegment = J2735Factory.CreateRoadSegment();
            roadSegment.ReferenceId.Region = regionId;
            roadSegment.ReferenceId.Id = id;
            // Same naming scheme as AddIntersection, using the localized RoadSegment text.
            roadSegment.Name = string.Format("{0} {1}-{2}", Common.Properties.Resources.RoadSegment, roadSegment.id.Region, roadSegment.id.Id);
            AddTopology(roadSegment);
        }

        private void AddTopology(ITopology topology)
        {
            // The new view model gets this message as parent and the current Location; its file
            // path comes from ProjectPathUtility and its revision starts at 0.
            TopologyViewModel topologyVM = new TopologyViewModel(this, topology, Location);
            topologyVM.FilePath = ProjectPathUtility.CreateTopologyFilePath(Location, topology);
            topologyVM.Revision = 0;
            // The model list is updated before the bindable collection, so when the view sees the
            // new item the model already holds its topology.
            messageModel.Topologies.Add(topologyVM.Topology);
            TopologyViewModels.Add(topologyVM);
        }

        public void RemoveTopology(TopologyViewModel topologyVM)
        {
            // Removes from both lists so the model and the view keep the same topologies.
            messageModel.Topologies.Remove(topologyVM.Topology);
            TopologyViewModels.Remove(topologyVM);
        }

        public void Export(ExportParameter param, bool exportAsPolyline)
        {
            // Messages with neither frame nor MAPEM flagged export nothing and return before the
            // plausibility check.
            if (!ExportingMessageFrame && !ExportingMAPEM)
                return;

            // A failed check returns silently, with no frame, MAPEM or KML written.
            if (!CheckPlausibility())
                return;

            // Both formats may be written for the same message, frame first, with the same
            // parameters.
            if (ExportingMessageFrame)
                messageModel.ExportMessageFrame(param);

            if (ExportingMAPEM)
                messageModel.ExportMAPEM(param);

            // Every topology of the message gets its own KML file named after the topology, in the
            // same output directory as the message.
            foreach (TopologyViewModel t in TopologyViewModels)
            {
                string fileName = t.Topology.Name;
                string fileDirectory = param.OutputPath;

                IntersectionEditor.KmlUtils.KmlExporter.ExportTopologyToKmlFile(t.Topology, fileName, fileDirectory, exportAsPolyline);
            }
        }

        private bool CheckPlausibility()
        {
            var errors = mapMessageModelCheck.Check(messageModel, null);

            bool everythingIsFine = true;
            // A null or empty result counts as passing.
            if (errors != null && errors.Count > 0)
            {
                foreach (var error in errors)
                {
                    // An ERROR or FATAL issue fails the check; warnings and infos are tolerated, as
                    // in ProjectViewModel.CheckMessage, which has already let the message through.
                    if (!(error.IssueType > PlausibilityIssueType.ERROR))
                    {
                        everythingIsFine = false;
                        break;
                    }
                }
            }

            return everythingIsFine;
        }
    }
}

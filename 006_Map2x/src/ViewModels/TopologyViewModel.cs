/*
 * Wraps an ITopology owned by a MessageViewModel and exposes its reference id, name, revision and
 * country code with change notifications. Members marked Browsable(false) are hidden from property
 * browsing. Changing Region or Id rebuilds FilePath from Location and the topology, because the
 * path is derived from them. Message follows the owner's name by relaying its PropertyChanged
 * event. The static Validate helpers check candidate values against AbstractTopology limits, and
 * SetTopology replaces the wrapped object.
 */
using System.ComponentModel;
using System.Linq;
using Caliburn.Micro;
using Common.Attributes;
using Common.Properties;
using Common.Utilities;
using J2735;
using J2735.Utilities;

namespace Map2x.ViewModels
{
    public class TopologyViewModel : PropertyChangedBase
    {
        private MessageViewModel  messageVM;

        private ITopology topology;
        [Browsable(false)]
        public ITopology Topology => topology;

        [Browsable(false)]
        public bool IsEditingInIntersectionEditor
        {
            get => topology.Editing;
            set
            {
                topology.Editing = value;
                NotifyOfPropertyChange(nameof(IsEditingInIntersectionEditor));
            }
        }

        public string Message => messageVM.Name;

        [LocalizedDisplayName("Type")]
        public string TopologyType
        {
            get
            {
                // Intersection is tested first, and any topology that is neither type is reported
                // as Unknown.
                if (topology is IntersectionGeometry)
                {
                    return Resources.Intersection;
                }

                if (topology is RoadSegment)
                {
                    return Resources.RoadSegment;
                }

                return Resources.Unknown;
            }
        }
        [LocalizedDisplayName(nameof(Resources.Region))]
        public ushort? Region
        {
            get => topology.ReferenceId.Region;
            set
            {
                topology.ReferenceId.Region = value;
                NotifyOfPropertyChange(nameof(Region));
                // The model is updated before the path is rebuilt, so the new path already uses
                // the new region.
                FilePath = ProjectPathUtility.CreateTopologyFilePath(Location, topology);
            }
        }
        [LocalizedDisplayName("ID")]
        public ushort Id
        {
            get => topology.ReferenceId.Id;
            set
            {
                topology.ReferenceId.Id = value;
                NotifyOfPropertyChange(nameof(Id));
                // Same order as Region: the new Id is stored first, so CreateTopologyFilePath sees
                // it.
                FilePath = ProjectPathUtility.CreateTopologyFilePath(Location, topology);
            }
        }
        [LocalizedDisplayName("Name")]
        public string Name
        {
            get => topology.Name;
            set
            {
                topology.Name = value;
                NotifyOfPropertyChange(nameof(Name));
            }
        }
        [LocalizedDisplayName(nameof(Resources.Revision))]
        public byte Revision
        {
            get => topology.Revision;
            set
            {
                topology.Revision = value;
                NotifyOfPropertyChange(nameof(Revision));
            }
        }
        [LocalizedDisplayName(nameof(Resources.CountryCode))]
        public string CountryCode
        {
            get => topology.CountryCode;
            set
            {
                topology.CountryCode = value;
                NotifyOfPropertyChange(nameof(CountryCode));
            }
        }

        private string location;
        [Browsable(false)]
        public string Location
        {
            get => location;
            set
            {
                // Changing Location does not rebuild FilePath; only the constructor, Region and Id
                // do.
                location = value;
                NotifyOfPropertyChange(nameof(Location));
            }
        }

        private string filePath;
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

        public TopologyViewModel(MessageViewModel messageVM, ITopology topology, string location)
        {
            this.messageVM = messageVM;
            this.topology = topology;
            Location = location;
            FilePath = ProjectPathUtility.CreateTopologyFilePath(Location, topology);
            // The handler is subscribed here and is not removed anywhere in this class.
            this.messageVM.PropertyChanged += MessageVM_PropertyChanged;
        }

        private void MessageVM_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // nameof(Name) is the string "Name", so a rename of the owning message raises a
            // notification for Message, which reads messageVM.Name.
            if (e.PropertyName == nameof(Name))
            {
                NotifyOfPropertyChange(nameof(Message));
            }
        }

        #region "Helper"
        public static bool ValidateRegion(ushort? newValue)
        {
            // A null region is accepted; otherwise the value must lie within MIN_REGION and
            // MAX_REGION inclusive.
            return newValue == null || (AbstractTopology.MIN_REGION <= newValue && newValue <= AbstractTopology.MAX_REGION);
        }

        public static bool ValidateName(string name)
        {
            return FileAndDirectoryNameUtility.IsValidFileNameWithPrintableAsciiCharactersOnly(name);
        }

        public static bool ValidateID(ushort newValue)
        {
            return AbstractTopology.MIN_ID <= newValue && newValue <= AbstractTopology.MAX_ID;
        }

        public static bool ValidateCountryCode(string newValue)
        {
            // Blank input is accepted. Otherwise the value only needs the exact configured length
            // and no digits, so punctuation passes while any string containing a digit fails.
            return string.IsNullOrWhiteSpace(newValue) || (newValue.Length == AbstractTopology.COUNTRY_CODE_IN_LETTER_CHAR_LENGTH && !newValue.Any(char.IsDigit));
        }
        #endregion "Helper"

        public MessageViewModel GetMessageVM()
        {
            return messageVM;
        }

        /// <summary>
        /// Only Name and Revision are announced. Bindings to the other properties are not told to
        /// re-read, and FilePath keeps its previous value.
        /// </summary>
        public void SetTopology(ITopology topology)
        {
            this.topology = topology;
            // Notify system topology is changed.
            NotifyOfPropertyChange(() => Name);
            NotifyOfPropertyChange(() => Revision);
        }

    }

}

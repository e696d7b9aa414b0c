using System.ComponentModel.Composition;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Input;
using Caliburn.Micro;
using Common.ViewModels;
using Map2x.EventMessages;

namespace Map2x.ViewModels
{
    /// <summary>
    /// The project's message list and the topology list of the selected message. The selected
    /// message or topology is published for the property grid; adding and removing messages goes
    /// through the project view model's handlers, adding and removing topologies through the
    /// message view model, and every change marks the project as modified.
    /// </summary>
    [Export(typeof(MessageExplorerViewModel))]
    public class MessageExplorerViewModel : BaseViewModel,
        IHandle<SelectMessageEventMessage>, IHandle<SelectIntersectionByShortKeyEventMessage>,
        IHandle<OpenSelectedIntersectionEventMessage>
    {
        private ProjectViewModel projectVM;
        private MessageViewModel selectedMessage;
        private TopologyViewModel selectedTopology;

        public ProjectViewModel ProjectVM
        {
            get => projectVM;
            set
            {
                projectVM = value;
                NotifyOfPropertyChange(nameof(ProjectVM));
            }
        }

        /// <summary>
        /// Selecting a message shows its topologies; the property grid shows the message.
        /// </summary>
        public MessageViewModel SelectedMessage
        {
            get => selectedMessage;
            set
            {
                selectedMessage = value;
                NotifyOfPropertyChange(nameof(SelectedMessage));
                if (selectedTopology != null && (value == null || !value.TopologyViewModels.Contains(selectedTopology)))
                {
                    selectedTopology = null;
                    NotifyOfPropertyChange(nameof(SelectedTopology));
                }
                events?.PublishOnUIThread(new SelectObjectEventMessage(value));
            }
        }

        /// <summary>
        /// The property grid shows the selected topology, or the message again when none is.
        /// </summary>
        public TopologyViewModel SelectedTopology
        {
            get => selectedTopology;
            set
            {
                selectedTopology = value;
                NotifyOfPropertyChange(nameof(SelectedTopology));
                events?.PublishOnUIThread(new SelectObjectEventMessage(value ?? (object)selectedMessage));
            }
        }

        public ICommand AddMessageCommand { get; private set; }
        public ICommand RemoveMessageCommand { get; private set; }
        public ICommand ExportMessageCommand { get; private set; }
        public ICommand AddIntersectionCommand { get; private set; }
        public ICommand AddRoadSegmentCommand { get; private set; }
        public ICommand RemoveTopologyCommand { get; private set; }
        public ICommand OpenTopologyEditorCommand { get; private set; }

        [ImportingConstructor]
        public MessageExplorerViewModel(IEventAggregator events) : base(events)
        {
        }

        /// <summary>
        /// Ctrl+M: selects the first message when none is selected and focuses the message list.
        /// </summary>
        public void Handle(SelectMessageEventMessage message)
        {
            if (SelectedMessage == null)
            {
                SelectedMessage = ProjectVM?.MessageViewModels.FirstOrDefault();
            }
            FocusList("Messages");
        }

        /// <summary>
        /// Ctrl+T: selects the first topology of the selected message when none is selected and
        /// focuses the topology list.
        /// </summary>
        public void Handle(SelectIntersectionByShortKeyEventMessage message)
        {
            if (SelectedMessage == null)
            {
                SelectedMessage = ProjectVM?.MessageViewModels.FirstOrDefault();
            }
            if (SelectedTopology == null && SelectedMessage != null)
            {
                SelectedTopology = SelectedMessage.TopologyViewModels.FirstOrDefault();
            }
            FocusList("Topologies");
        }

        /// <summary>
        /// Ctrl+Y: opens the selected topology in the intersection editor.
        /// </summary>
        public void Handle(OpenSelectedIntersectionEventMessage message)
        {
            OpenTopologyEditorCommand.Execute(null);
        }

        private bool CanExecuteAddMessage()
        {
            return ProjectVM != null && ProjectVM.EditingEnabled;
        }

        /// <summary>
        /// The project view model adds the message at once, so the new one is the last in the list.
        /// </summary>
        private void ExecuteAddMessage()
        {
            events?.PublishOnUIThread(new AddMessageEventMessage());
            SelectedMessage = ProjectVM.MessageViewModels.LastOrDefault();
            MarkProjectModified();
        }

        private bool CanExecuteRemoveMessage()
        {
            return SelectedMessage != null && !SelectedMessage.TopologyViewModels.Any(t => t.IsEditingInIntersectionEditor);
        }

        private void ExecuteRemoveMessage()
        {
            var messageVM = SelectedMessage;
            SelectedMessage = null;
            events?.PublishOnUIThread(new RemoveMessageEventMessage(messageVM));
            MarkProjectModified();
        }

        private bool CanExecuteExportMessage()
        {
            return SelectedMessage != null;
        }

        private void ExecuteExportMessage()
        {
            events?.PublishOnUIThread(new ExportMessageEventMessage(SelectedMessage));
        }

        private bool CanExecuteAddIntersection()
        {
            return SelectedMessage != null;
        }

        /// <summary>
        /// The new intersection takes the project's region and country code and the next free
        /// reference id of the project.
        /// </summary>
        private void ExecuteAddIntersection()
        {
            SelectedMessage.AddIntersection(ProjectVM.Region, ProjectVM.CountryCode, GetNextFreeId());
            SelectedTopology = SelectedMessage.TopologyViewModels.LastOrDefault();
            MarkProjectModified();
        }

        private bool CanExecuteAddRoadSegment()
        {
            return SelectedMessage != null;
        }

        private void ExecuteAddRoadSegment()
        {
            SelectedMessage.AddRoadSegment(ProjectVM.Region, GetNextFreeId());
            SelectedTopology = SelectedMessage.TopologyViewModels.LastOrDefault();
            MarkProjectModified();
        }

        /// <summary>
        /// A topology that is open in an intersection editor cannot be removed.
        /// </summary>
        private bool CanExecuteRemoveTopology()
        {
            return SelectedMessage != null && SelectedTopology != null && !SelectedTopology.IsEditingInIntersectionEditor;
        }

        private void ExecuteRemoveTopology()
        {
            var topologyVM = SelectedTopology;
            SelectedTopology = null;
            SelectedMessage.RemoveTopology(topologyVM);
            MarkProjectModified();
        }

        private bool CanExecuteOpenTopologyEditor()
        {
            return SelectedTopology != null;
        }

        private void ExecuteOpenTopologyEditor()
        {
            events?.PublishOnUIThread(new OpenTopologyEditorEventMessage(SelectedTopology));
        }

        /// <summary>
        /// One more than the highest reference id of all topologies of the project (1 for the
        /// first), so the new topology's file name is unique.
        /// </summary>
        private ushort GetNextFreeId()
        {
            var ids = ProjectVM.MessageViewModels.SelectMany(m => m.TopologyViewModels).Select(t => (int)t.Id).ToList();
            return (ushort)(ids.Any() ? ids.Max() + 1 : 1);
        }

        private void MarkProjectModified()
        {
            events?.PublishOnUIThread(new UpdateProjectModelEventMessage(this));
        }

        /// <summary>
        /// Focuses the named list of the view, when a view is shown.
        /// </summary>
        private void FocusList(string name)
        {
            var view = GetView();
            if (view != null)
            {
                FocusElement(view, name);
            }
        }

        /// <summary>
        /// Kept apart so that the WPF types are only reached when there is a view.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void FocusElement(object view, string name)
        {
            ((view as FrameworkElement)?.FindName(name) as UIElement)?.Focus();
        }
    }
}

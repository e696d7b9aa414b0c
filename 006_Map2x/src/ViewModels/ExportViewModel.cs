/*
 * Dialog view model for exporting the selected messages of the current project to a folder.
 * Location starts from the project's location and follows project loads; ExecuteExport checks that
 * some message is flagged, exports each flagged message through ProjectVM.ExportMessage and can
 * add one KML overview of all MAPEM topologies. The dialog closes only when every message export
 * reports success. It is a shared MEF part, so one instance carries its settings and subscription
 * across openings.
 */
using Caliburn.Micro;
using Common;
using Common.EventMessages;
using Common.Properties;
using Common.Utilities;
using Common.ViewModels;
using DevExpress.Mvvm.Native;
using IntersectionEditor.KmlUtils;
using J2735;
using J2735.Models;
using J2735.Utilities;
using log4net;
using Map2x.EventMessages;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

namespace Map2x.ViewModels
{
    [Export(typeof(ExportViewModel))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class ExportViewModel : DialogViewModel,
        IHandle<ProjectLoadedEventMessage>
    {
        private ProjectViewModel projectVM;
        private string location;
        private bool exportAsPolyline;
        private bool asKMLOverview;

        public ProjectViewModel ProjectVM
        {
            get => projectVM;
            set
            {
                projectVM = value;
                // A null project leaves Location empty instead of reading from null.
                Location = value != null ? value.Location : string.Empty;
            }
        }

        public string Location
        {
            get => location;
            set
            {
                location = value;
                NotifyOfPropertyChange(nameof(Location));
            }
        }

        public bool ExportAsPolyline
        {
            get => exportAsPolyline;
            set
            {
                exportAsPolyline = value;
                NotifyOfPropertyChange(nameof(ExportAsPolyline));
            }
        }

        public bool AsKMLOverview
        {
            get => asKMLOverview;
            set
            {
                asKMLOverview = value;
                NotifyOfPropertyChange(nameof(AsKMLOverview));
            }
        }

        public ICommand ExportCommand { get; private set; }
        public ICommand BrowseCommand { get; private set; }

        [ImportingConstructor]
        public ExportViewModel(IEventAggregator events) : base(events)
        {
            State = DialogState.INIT;
        }

        public void Handle(ProjectLoadedEventMessage message)
        {
            // A project location of Proj yields Proj\Export; this reads the projectVM field, so
            // ProjectVM must be set before the message arrives.
            Location = projectVM.Location + @"\Export";
        }

        private bool MessagesAreSelectedToExport()
        {
            bool messagesAreSelected = false;
            // Stops at the first message flagged for frame or MAPEM export; the result is false
            // for an empty message list.
            foreach (MessageViewModel msg in ProjectVM.MessageViewModels)
            {
                if (msg.ExportingMessageFrame || msg.ExportingMAPEM)
                {
                    messagesAreSelected = true;
                    break;
                }
            }
            return messagesAreSelected;
        }

        private void ExecuteBrowse()
        {
            OpenDialog d = new OpenDialog(true);
            // The view's window is passed as owner; Location changes only when the dialog returns
            // true.
            if (d.ShowDialog(GetView(null) as Window))
                Location = d.Path;
        }

        public void ExecuteExport()
        {
            if (!MessagesAreSelectedToExport())
            {
                MessageBoxUtility.ShowExclamation(Resources.SelectedExportMessage);
                return;
            }

            // Trimmed once so the same path goes to every export call, the KML overview and the
            // success message.
            Location = Location.Trim();

            string logContent = "Exporting messages";
            Logger.GetLog().Info(logContent);
            events.PublishOnUIThread(new InfoEventMessage(System.DateTime.Now, InfoLevelEnum.INFO, null, logContent));

            bool isExportSuccess = true;
            foreach (MessageViewModel msg in ProjectVM.MessageViewModels)
            {
                if (!msg.ExportingMAPEM && !msg.ExportingMessageFrame)
                {
                    continue;
                }
                else
                {
                    // A failed message marks the whole export as failed, but the loop continues so
                    // the other flagged messages are still written.
                    if (!ProjectVM.ExportMessage(msg, Location, exportAsPolyline))
                        isExportSuccess = false;
                }
            }

            // Runs whatever the message exports returned; only messages flagged for MAPEM add
            // their topologies, so a message flagged only for the message frame adds none.
            if (asKMLOverview)
            {
                List<ITopology> topologyList = new List<ITopology>();
                ProjectVM.MessageViewModels.ForEach(msgVM =>
                {
                    if (msgVM.ExportingMAPEM)
                    {
                        foreach (TopologyViewModel topologyVM in msgVM.TopologyViewModels)
                        {
                            topologyList.Add(topologyVM.Topology);
                        }
                    }
                });


                // For a project named P the overview file is named P_ followed by the localized
                // Overview text, written to the same Location.
                KmlExporter.ExportTopologyListToKmlFile(topologyList, ProjectVM.ProjectName + "_" + Resources.Overview, Location, exportAsPolyline);
            }

            logContent = "Export finishes";
            Logger.GetLog().Info(logContent);
            events.PublishOnUIThread(new InfoEventMessage(System.DateTime.Now, InfoLevelEnum.INFO, null, logContent));

            // On any failure neither the success message nor the close happens, leaving the dialog
            // open with its settings.
            if (isExportSuccess)
            {
                MessageBoxUtility.ShowInfo(string.Format(Resources.MessageSelectedMessagesWereExported, Location));
            }


            if (isExportSuccess)
                TryClose();
        }

        protected override void OnDeactivate(bool close)
        {
            base.OnDeactivate(close);
            // Subscribes again after the base deactivation so the shared instance is subscribed to
            // project-loaded messages while the dialog is closed.
            events?.Subscribe(this);
        }
    }
}

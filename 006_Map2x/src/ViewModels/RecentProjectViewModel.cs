/*
 * Dialog view model that lists recent project locations and, when confirmed, publishes an
 * OpenProjectEventMessage with the chosen location. The list getter uses the assigned list, or
 * falls back to the shared configuration's list. On every read it renumbers the entries and fills
 * in their display names. ExecuteOK uses the first entry when nothing is selected.
 * OpenSelectedProject publishes the current selection directly.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Windows;
using Caliburn.Micro;
using Common.Attributes;
using Common.Config;
using Common.Utilities;
using Common.ViewModels;
using Map2x.EventMessages;

namespace Map2x.ViewModels
{
    [Export(typeof(RecentProjectViewModel))]
    public class RecentProjectViewModel : DialogViewModel
    {
        [Browsable(false)]
        public GeneralConfiguration GeneralConfig { get; set; }

        private List<RecentProjectLocation> recentProjects;
        public List<RecentProjectLocation> RecentProjects
        {
            get
            {
                // An assigned list is shown; until then the shared configuration's list is.
                var locations = recentProjects ?? ConfigurationSet.GetInstance().GeneralConfig.RecentProjectLocations;
                return UpdateIndex(locations);
            }
            set
            {
                recentProjects = value;
                NotifyOfPropertyChange(nameof(RecentProjects));
            }
        }

        /// <summary>
        /// Mutates the entries in place, so the configuration's own objects are changed too. Index
        /// is 1-based, and ProjectName is the text after the last backslash: for example
        /// C:\work\demo gives demo. A path with no backslash gives LastIndexOf -1, so the whole
        /// path becomes the name.
        /// </summary>
        private List<RecentProjectLocation> UpdateIndex(List<RecentProjectLocation> recentProjectLocations)
        {
            for (var i = 0; i < recentProjectLocations.Count; ++i)
            {
                recentProjectLocations[i].Index = i + 1;
                recentProjectLocations[i].ProjectName = recentProjectLocations[i].LocationPath.Substring(
                    recentProjectLocations[i].LocationPath.LastIndexOf(@"\") + 1);
            }

            return recentProjectLocations;
        }

        private RecentProjectLocation selectedProject;
        public RecentProjectLocation SelectedProject
        {
            get => selectedProject;
            set
            {
                selectedProject = value;
                NotifyOfPropertyChange(nameof(SelectedProject));
            }
        }

        [ImportingConstructor]
        public RecentProjectViewModel(IEventAggregator events) : base(events)
        {
            // The dialog starts in the cancel state, and nothing in this class sets it to OK.
            State = DialogState.CANCEL;
        }

        public override void ExecuteOK()
        {
            // When user click the recent project directly,set the active project as the first project.
            if (selectedProject == null && RecentProjects.Count > 0)
            {
                // Assigns the field directly, so no SelectedProject change notification is raised
                // for this fallback.
                selectedProject = RecentProjects[0];
            }

            // The dialog is closed before the message is published, and nothing is published when
            // the list was empty and nothing was selected.
            ExecuteClose();
            if (selectedProject != null)
                EventAggregator?.PublishOnUIThread(new OpenProjectEventMessage {Source = this, location = selectedProject.LocationPath});
        }

        public void OpenSelectedProject()
        {
            // A selection must exist here, because unlike ExecuteOK this method has no fallback to
            // the first entry.
            ExecuteClose();

            events?.PublishOnUIThread(new OpenProjectEventMessage{Source = this, location = selectedProject.LocationPath});
        }
    }


}

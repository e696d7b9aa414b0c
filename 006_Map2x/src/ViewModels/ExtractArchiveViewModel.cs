/*
 * Holds the two inputs of the extract-archive dialog, the archive path and the target folder, and
 * raises a property change for each so the bound view shows new values. The two browse methods
 * open the shared OpenDialog over this view model's window and copy the chosen path into the
 * matching property only when the dialog is confirmed, so cancelling keeps whatever was typed
 * before.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Input;
using Caliburn.Micro;
using Common.Properties;
using Common.Utilities;
using Common.ViewModels;

namespace Map2x.ViewModels
{
    /// <summary>
    /// The extract-archive dialog: the caller reads the archive (*.m2z) and the folder to extract
    /// it into, once State is OK.
    /// </summary>
    [Export(typeof(ExtractArchiveViewModel))]
    public class ExtractArchiveViewModel : DialogViewModel
    {
        private string archivePath;
        private string location;

        public string ArchivePath
        {
            get => archivePath;
            set
            {
                archivePath = value;
                NotifyOfPropertyChange(nameof(ArchivePath));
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

        public ICommand BrowseArchiveCommand { get; private set; }

        public ICommand BrowseLocationCommand { get; private set; }

        [ImportingConstructor]
        public ExtractArchiveViewModel(IEventAggregator events) : base(events)
        {
        }

        private void ExecuteBrowseArchive()
        {
            var dialog = new OpenDialog();
            // Only *.m2z files are offered, under the resource text for project archives.
            dialog.AddFilter(Resources.DialogueProjectArchive, "m2z");
            if (dialog.ShowDialog(GetView() as Window))
            {
                ArchivePath = dialog.Path;
            }
        }

        private void ExecuteBrowseLocation()
        {
            // Unlike the archive browser, this one is built with true and no filter; its path
            // becomes the extraction folder.
            var dialog = new OpenDialog(true);
            if (dialog.ShowDialog(GetView() as Window))
            {
                Location = dialog.Path;
            }
        }
    }
}

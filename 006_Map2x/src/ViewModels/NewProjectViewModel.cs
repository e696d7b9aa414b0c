/*
 * Holds the inputs of the new-project dialog: name, target folder and whether a sub-folder named
 * after the project is made. Each setter raises a property change so the bound view stays current.
 * The browse method opens the shared OpenDialog over this view model's window and writes its path
 * to Location only when the dialog is confirmed.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Input;
using Caliburn.Micro;
using Common.Utilities;
using Common.ViewModels;

namespace Map2x.ViewModels
{
    /// <summary>
    /// The new-project dialog: the caller reads the name, the folder and whether a sub-folder named
    /// after the project is made, once State is OK.
    /// </summary>
    [Export(typeof(NewProjectViewModel))]
    public class NewProjectViewModel : DialogViewModel
    {
        private string projectName;
        private string location;
        /// <summary>
        /// Starts true, so a new project gets its own sub-folder unless the user clears the option.
        /// </summary>
        private bool createFolderForProject = true;

        public string ProjectName
        {
            get => projectName;
            set
            {
                projectName = value;
                NotifyOfPropertyChange(nameof(ProjectName));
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

        public bool CreateFolderForProject
        {
            get => createFolderForProject;
            set
            {
                createFolderForProject = value;
                NotifyOfPropertyChange(nameof(CreateFolderForProject));
            }
        }

        public ICommand BrowseCommand { get; private set; }

        [ImportingConstructor]
        public NewProjectViewModel(IEventAggregator events) : base(events)
        {
        }

        private void ExecuteBrowse()
        {
            var dialog = new OpenDialog(true);
            // A cancelled dialog leaves Location as it was, including a path the user typed.
            if (dialog.ShowDialog(GetView() as Window))
            {
                Location = dialog.Path;
            }
        }
    }
}

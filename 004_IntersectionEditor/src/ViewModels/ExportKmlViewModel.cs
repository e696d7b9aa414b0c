using Caliburn.Micro;
using Common.Properties;
using Common.Utilities;
using Common.ViewModels;
using System.ComponentModel.Composition;
using System.IO;
using System.Windows;
using System.Windows.Input;

namespace IntersectionEditor.ViewModels
{
    /// <summary>
    /// NonShared gives every import its own instance, so a file name or folder left from an earlier
    /// export is not carried into the next one.
    /// </summary>
    [Export(typeof(ExportKmlViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]

    public class ExportKmlViewModel : DialogViewModel
    {
        private string fileName;
       
        private string folder;

        [ImportingConstructor]
        public ExportKmlViewModel()
        {
        }
        /// <summary>
        /// Gets or sets the name of the file.
        /// </summary>
        /// <value>
        /// The name of the file.
        /// </value>
        public string FileName
        {
            get => fileName;
            set
            {
                fileName = value;
                NotifyOfPropertyChange(() => FileName);
            }
        }


        /// <summary>
        /// Gets or sets the folder the file path is in.
        /// </summary>
        /// <value>
        /// The folder.
        /// </value>
        public string Folder
        {
            get => folder;
            set
            {
                folder = value;
                NotifyOfPropertyChange(() => Folder);
            }
        }

        /// <summary>
        /// Gets the browse command.
        /// </summary>
        /// <value>
        /// The browse command.
        /// </value>
        public ICommand BrowseCommand { get; protected set; }

        /// <summary>
        /// Fills both fields before the dialog is shown; each assignment raises its own property
        /// change.
        /// </summary>
        public void SetInitialFileNameAndFolder(string fileName, string folder)
        {
            FileName = fileName;
            Folder = folder;
        }

        /// <summary>
        /// Virtual so a derived dialog can change how the folder is picked.
        /// </summary>
        protected virtual void ExecuteBrowse()
        {
            // The true argument asks OpenDialog for folder selection, since only its Path is kept
            // as the folder.
            OpenDialog openDialog = new OpenDialog(true);
            // When the user cancels, Folder keeps its previous value.
            if (openDialog.ShowDialog(this.GetView() as Window))
            {
                Folder = openDialog.Path;
            }
        }

    }
}

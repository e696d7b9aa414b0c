using Caliburn.Micro;
using Common.Properties;
using Common.Utilities;
using Common.ViewModels;
using GeoJSON.Net.Feature;
using GeoJSON.Net.Geometry;
using IntersectionEditor.ViewModels.Data;
using J2735;
using Microsoft.Win32;
using Newtonsoft.Json;
using System.ComponentModel.Composition;
using System.IO;
using System.Windows;
using System.Windows.Input;

namespace IntersectionEditor.ViewModels
{
    /// <summary>
    /// NonShared gives each import a new instance, and OnActivate clears the path on every
    /// activation as well.
    /// </summary>
    [Export(typeof(ImportGeoJsonViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]

    public class ImportGeoJsonViewModel : DialogViewModel
    {
        private string filePath;

        /// <summary>
        /// Path of the imported GeoJson file
        /// </summary>
        public string FilePath
        {
            get => filePath;
            set
            {
                filePath = value;
                this.NotifyOfPropertyChange(() => FilePath);
            }
        }

        public bool IsReverseIngressNodeOrder
        {
            get => isReverseIngressNodeOrder;
            set
            {
                isReverseIngressNodeOrder = value;
                this.NotifyOfPropertyChange(() => IsReverseIngressNodeOrder);
            }
        }

        /// <summary>
        /// Set the import mode
        /// </summary>
        public bool IsMergeImportGeoJSONMode { get; set; }

        /// <summary>
        /// Browse button command
        /// </summary>
        public ICommand BrowseCommand { get; private set; }

        /// <summary>
        /// OK button command (ExecuteOK, guarded by CanExecuteOK)
        /// </summary>
        public ICommand OKCommand { get; private set; }

        /// <summary>
        /// Default value of IsReverseIngressNodeOrder
        /// </summary>
        private bool isReverseIngressNodeOrder = true;

        [ImportingConstructor]
        public ImportGeoJsonViewModel(IEventAggregator events) : base(events)
        {
            // The dialog starts in INIT; ExecuteOK later moves it to OK or cancels it.
            State = DialogState.INIT;
        }

        /// <summary>
        /// Open file dialog for user to browser and select .geojson files
        /// </summary>
        private void ExecuteBrowse()
        {
            // A cancelled browse sets FilePath to null, which clears any path chosen before.
            FilePath = OpenFile();
        }

        /// <summary>
        /// Excute when user select OK button (validate users input and update UI pane)
        /// </summary>
        public override void ExecuteOK()
        {
            // File.Exists returns false for a null or empty path, so an unset path stops here with
            // an error.
            if (!File.Exists(filePath))
            {
                MessageBoxUtility.ShowError(Resources.InvalidFilePathErrorMessage);
                return;
            }
            // Replace mode deletes existing data, so it asks first; a refusal cancels the whole
            // dialog rather than returning to editing.
            if (!IsMergeImportGeoJSONMode)
            {
                MessageBoxResult messageBoxResult = MessageBoxUtility.ShowConfirmOkCancel(Resources.AskToDeleteGeoImport, Resources.Confirmation);
                if (messageBoxResult != MessageBoxResult.OK)
                {
                    ExecuteCancel();
                    return;
                }
            }
            
            // State is set to OK before the file is read, so a read that throws still leaves
            // the dialog accepted but not closed.
            State = DialogState.OK;
            ReadFileContentFromCurrentLocationPath();
            TryClose();
            return;
        }

        public bool CanExecuteOK()
        {
            return true;
        }

        /// <summary>
        /// Read file JSON content from the selected file path
        /// </summary>
        private void ReadFileContentFromCurrentLocationPath()
        {
            string fileJSON;
            // File.ReadAllText throws for a missing or unreadable file; it does not return null.
            if ((fileJSON = File.ReadAllText(FilePath)) == null) { return; }

            // Parse errors are swallowed so that input which is not a single Feature does not stop
            // the import.
            try
            {
                // Read a Feature object to see it's geometry type 
                Feature ingress_geometry = JsonConvert.DeserializeObject<Feature>(fileJSON);
                
            }
            catch { }

            try
            {
                //Read a FeatureCollection object to see if user input file is in featureCollection format
                FeatureCollection ingress_collection = JsonConvert.DeserializeObject<FeatureCollection>(fileJSON);

                // Features is read without a null check; a NullReferenceException here is caught
                // by the empty catch below.
                if (ingress_collection.Features.Count > 0)
                {
                    var firstGeometry = ingress_collection.Features[0].Geometry;
                                       
                }
            }
            catch { }
        }
    
        /// <summary>
        /// Open file dialog for user to browse and select .geojson file which is saved in user defined folder
        /// </summary>
        private void SelectGeoFile()
        {
            string path;
            // A cancelled file dialog marks the whole dialog CANCEL and leaves FilePath
            // unchanged.
            if ((path = OpenFile()) == null)
                State = DialogState.CANCEL;
            else
                FilePath = path;
        }

        private string OpenFile()
        {
            var openDialog = new OpenDialog();
            openDialog.AddFilter("Geo files", "*.geojson");
            // Returns null when the user cancels, otherwise the chosen path.
            return !openDialog.ShowDialog(GetView() as Window) ? null : openDialog.Path;
        }

        /// <summary>
        /// Initialize variables when activate the running instance
        /// </summary>
        protected override void OnActivate()
        {
            base.OnActivate();
            // Cleared on each activation so a reopened dialog never starts with an earlier file.
            FilePath = null;
        }
    }
}

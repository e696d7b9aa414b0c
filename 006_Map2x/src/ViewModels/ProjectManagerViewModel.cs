/*
 * Acts as the main window's conductor for a project of map messages and their topologies. It takes
 * commands as event-aggregator messages, menu shortcuts and property-grid callbacks, and routes
 * them to the shared ProjectViewModel to create, open, extract, import and check projects. It
 * keeps two inverse dictionaries between topologies and their open Intersection editors: opening a
 * topology adds to both, and the editor's close message removes from both. While any editor is
 * open, the project cannot be closed or replaced, and that topology's grid is read-only. License
 * state drives the title, a warning text and a timer that can shut the application down.
 */
using Caliburn.Micro;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.PropertyGrid;
using IntersectionEditor.EventMessages;
using IntersectionEditor.ViewModels;
using IntersectionEditor.Views;
using J2735.Models;
using J2735.Utilities;
using Common;
using Map2x.EventMessages;
using Map2x.Views;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using Common.Config;
using Common.EventMessages;
using Common.Ini;
using Common.Utilities;
using Common.Version;
using Common.ViewModels;

namespace Map2x.ViewModels
{
    /// <summary>
    /// This is the main view model of the MAP-IV Editor. It:
    /// - Manages registered Editor-s
    /// - Manages edited intersections (in which window, list of open topologies, etc.)
    /// </summary>
    [Export(typeof(ProjectManagerViewModel))]
    public class ProjectManagerViewModel : Conductor<Screen>.Collection.OneActive,
        IHandle<NewProjectEventMessage>, IHandle<OpenProjectEventMessage>, IHandle<ImportLicenseEventMessage>,
        IHandle<ExtractArchiveEventMessage>, IHandle<SelectObjectEventMessage>, IHandle<UpdateProjectModelEventMessage>,
        IHandle<OpenTopologyEditorEventMessage>, IHandle<IntersectionEditorCloseEventMessage>,
        IHandle<ImportXerEventMessage>, IHandle<ExportEventMessage>
    {
        /// <summary>
        /// Set once by the importing constructor and handed to every child view model as it is
        /// imported, so all of them work on this same project instance.
        /// </summary>
        public ProjectViewModel ProjectVM { get; }

        /// <summary>
        /// MEF sets imported properties only after the importing constructor has run, so ProjectVM
        /// is already assigned when this setter copies it to the toolbar. ConductWith ties the
        /// toolbar's activation and deactivation to this conductor.
        /// </summary>
        [Import]
        public ProjectToolBarViewModel ToolBarVM
        {
            get => toolBarVM;
            set
            {
                toolBarVM = value;
                toolBarVM.ConductWith(this);
                ToolBarVM.ProjectVM = ProjectVM;
                ToolBarVM.ProjectManagerVM = this;
            }
        }

        /// <summary>
        /// Receives the shared project before ConductWith, so the explorer already has its project
        /// when it is activated with this conductor; NewProject later runs its AddMessageCommand.
        /// </summary>
        [Import]
        public MessageExplorerViewModel MessageExplorerVM
        {
            get => messageExplorerVM;
            set
            {
                messageExplorerVM = value;

                if (messageExplorerVM != null)
                {
                    messageExplorerVM.ProjectVM = ProjectVM;
                }

                messageExplorerVM.ConductWith(this);
            }
        }

        /// <summary>
        /// The same instance is shown as a modal dialog by the ExportEventMessage handler, so it
        /// must hold the project before that happens.
        /// </summary>
        [Import]

        public ExportViewModel ExportVM
        {
            get => exportVM;
            set
            {
                exportVM = value;

                if (exportVM != null)
                {
                    exportVM.ProjectVM = ProjectVM;
                }

                exportVM.ConductWith(this);
            }
        }

        /// <summary>
        /// Only tied to this conductor's lifecycle; it receives no project reference here.
        /// </summary>
        [Import]
        public InfoListViewModel InfoListVM
        {
            get => infoListVM;
            set
            {
                infoListVM = value;
                infoListVM.ConductWith(this);
            }
        }

        /// <summary>
        /// Set from SelectObjectEventMessage. It also raises IsSelectedObjectReadOnly because that
        /// value depends on which object is selected.
        /// </summary>
        public object SelectedObject
        {
            get => selectedObject;
            set
            {
                selectedObject = value;
                NotifyOfPropertyChange("SelectedObject");
                NotifyOfPropertyChange("IsSelectedObjectReadOnly");
            }
        }

        /// <summary>
        /// True when nothing is selected, or when the selection is a topology that has an open
        /// Intersection editor, so the grid cannot change a topology while its editor works on it.
        /// </summary>
        public bool IsSelectedObjectReadOnly
        {
            get
            {
                return selectedObject == null || (selectedObject is TopologyViewModel
                    && topoToIntersectionDict.ContainsKey(selectedObject as TopologyViewModel));
            }
        }

        public string WindowTitle
        {
            get
            {
                return windowTitle;
            }

            set
            {
                windowTitle = value;

                NotifyOfPropertyChange("WindowTitle");
            }
        }

        /// <summary>
        /// True while at least one Intersection editor is open, because each open editor has one
        /// entry in intersectionToTopoDict.
        /// </summary>
        public bool HasActiveIntersectionVM
        {
            get
            {
                return intersectionToTopoDict.Any();
            }
        }

        public bool IsLicenseExpirationWarningVisible
        {
            get
            {
                return !string.IsNullOrWhiteSpace(LicenseExpirationWarning);
            }
        }

        /// <summary>
        /// Recomputed on each read from the license's expiration date; callers raise its change
        /// notification after a license import and on each timer tick.
        /// </summary>
        public string LicenseExpirationWarning
        {
            get
            {
                var warning = string.Empty;
                // Days from today to the expiration date, or 0 when the date cannot be parsed, so
                // an unreadable date falls into the expired branch below.
                var expiredIn = GetDaysBeforeExipration();

                // From 1 to NOTIFY_DURATION − 1 days gives a countdown: 3 gives "3 " plus the
                // plural resource, and 1 gives "1 " plus the singular one. At NOTIFY_DURATION days
                // or more the result stays empty, which hides the warning.
                if (0 < expiredIn && expiredIn < NOTIFY_DURATION)
                {
                    var warningDays = expiredIn + " ";

                    if (expiredIn > 1)
                    {
                        warningDays += Common.Properties.Resources.InDays;
                    }
                    else
                    {
                        warningDays += Common.Properties.Resources.InDay;
                    }

                    warning = string.Format(Common.Properties.Resources.LicenseExpirationWarning, warningDays);

                }
                else if (expiredIn <= 0)
                {
                    // Zero or negative days show the license manager's expired text instead of a
                    // countdown.
                    warning = LicenseManager.GetMessage(LicenseStatusCode.EXPIRED);
                }

                return warning;
            }
        }


        /// <summary>
        /// One composition container per open editor, kept from OpenIntersectionEditor until that
        /// editor's close message.
        /// </summary>
        private readonly Dictionary<IntersectionEditorViewModel, CompositionContainer> intersectionToContainer;
        /// <summary>
        /// These two maps are inverses of each other: OpenIntersectionEditor adds to both and the
        /// close handler removes from both, so each open editor has exactly one topology and the
        /// reverse.
        /// </summary>
        private readonly Dictionary<TopologyViewModel, IntersectionEditorViewModel> topoToIntersectionDict;
        private readonly Dictionary<IntersectionEditorViewModel, TopologyViewModel> intersectionToTopoDict;
        private readonly IEventAggregator events;
        private readonly IWindowManager windowManager;
        /// <summary>
        /// Set in OnViewLoaded and used as the owner of the file dialogs; it is null before the
        /// view loads.
        /// </summary>
        private Window projectManagerView;
        /// <summary>
        /// The same model that ProjectVM exposes. Its PropertyChanged event keeps the window title
        /// current.
        /// </summary>
        private IProjectModel projectModel;

        /// <summary>
        /// Created only by the constructor, and only when the license is already near or past
        /// expiry; otherwise it stays null and no periodic check runs.
        /// </summary>
        private readonly DispatcherTimer checkExpirationTimer;
        private ProjectToolBarViewModel toolBarVM;
        private MessageExplorerViewModel messageExplorerVM;
        private ExportViewModel exportVM;
        private InfoListViewModel infoListVM;
        private object selectedObject;
        private string windowTitle;
        /// <summary>
        /// Backing field; the setter of IsLicenseValid raises the change notification.
        /// </summary>
        private bool isLicenseValid;
        /// <summary>
        /// Set on the first tick that finds the license expired; the next tick then shuts the
        /// application down.
        /// </summary>
        private bool shutdown = false;

        /// <summary>
        /// Gets or sets the time in number of minutes used to check for license expiration date.
        /// </summary>
        /// <value>
        /// If license is expired, the window will be closed.
        /// </value>
        public static int ExpirationCheckTimespan { get; set; } = 60;

        /// <summary>
        /// Bound by the view and set privately: at startup from the installed license, and to true
        /// after a successful import.
        /// </summary>
        public bool IsLicenseValid
        {
            get => isLicenseValid;
            private set
            {
                isLicenseValid = value;
                NotifyOfPropertyChange("IsLicenseValid");
            }
        }

        /// <summary>
        /// The {0} placeholder receives the three-part entry assembly version in UpdateWindowTitle.
        /// </summary>
        private const string BASE_WINDOW_TITLE = "Map2X {0} - Project Manager";

        /// <summary>
        /// Counted in days. It is the threshold both for showing the countdown warning and for
        /// starting the expiration timer.
        /// </summary>
        private const int NOTIFY_DURATION = 15;

        /// <summary>
        /// The project view model is injected here and linked both ways, so ProjectVM can reach
        /// this manager and the imported child view models can receive ProjectVM later.
        /// </summary>
        [ImportingConstructor]
        public ProjectManagerViewModel(IWindowManager windowManager, IEventAggregator events,
            [Import] ProjectViewModel projectViewModel)
        {
            this.windowManager = windowManager;
            this.events = events;
            // Subscribing here makes this instance receive every message type it implements
            // IHandle for on this aggregator.
            events?.Subscribe(this);

            intersectionToContainer = new Dictionary<IntersectionEditorViewModel, CompositionContainer>();
            intersectionToTopoDict = new Dictionary<IntersectionEditorViewModel, TopologyViewModel>();
            topoToIntersectionDict = new Dictionary<TopologyViewModel, IntersectionEditorViewModel>();


            ProjectVM = projectViewModel;
            ProjectVM.ProjectManagerVM = this;

            projectModel = ProjectVM.ProjectModel;
            // Any property change on the project model, including name, file or status, rebuilds
            // the window title.
            projectModel.PropertyChanged += ProjectModel_PropertyChanged;

            // Read once at startup; the license import handler is the only later place that
            // changes it.
            IsLicenseValid = LicenseManager.VerifyLicense();

            UpdateWindowTitle();

            // An unreadable date gives 0 days, so the timer also starts in that case and for an
            // already expired license. With the default of 60 it ticks every 60 minutes.
            if (GetDaysBeforeExipration() < NOTIFY_DURATION)
            {
                this.checkExpirationTimer = new DispatcherTimer();
                this.checkExpirationTimer.Interval = TimeSpan.FromMinutes(ExpirationCheckTimespan);
                this.checkExpirationTimer.Tick += CheckExpirationTimer_Tick;
                this.checkExpirationTimer.Start();
            }
        }

        /// <summary>
        /// Caliburn asks this before closing the window. Open editors always block the close, with
        /// a message; a modified project asks Yes, No or Cancel, and only Cancel or dismissing the
        /// box keeps the window open.
        /// </summary>
        public override void CanClose(Action<bool> callback)
        {
            bool shouldClose = true;

            // Any open Intersection editor blocks the close, whatever the project's status is.
            if (topoToIntersectionDict.Count > 0)
            {
                shouldClose = false;

                MessageBoxUtility.ShowExclamation(Common.Properties.Resources.MessageCannotCloseProjectManagerMustCloseAllEditors);
            }
            else if (ProjectVM.ProjectStatus == ProjectStatusEnum.MODIFIED)
            {
                var result = MessageBoxUtility.ShowConfirmYesNoCancel(Common.Properties.Resources.AskToSave);

                switch (result)
                {
                    case MessageBoxResult.Yes:
                        // Yes publishes a save request through the aggregator and then allows the
                        // close.
                        events?.PublishOnUIThread(new SaveProjectEventMessage());
                        shouldClose = true;
                        break;
                    case MessageBoxResult.No:
                        shouldClose = true;
                        break;
                    default:
                        shouldClose = false;
                        break;
                }
            }

            // The callback runs on every path and carries the decision back to the conductor.
            callback(shouldClose);
        }

        /// <summary>
        /// Gives other classes in this assembly the aggregator this manager publishes to and
        /// subscribes on.
        /// </summary>
        internal IEventAggregator GetEventAggregator()
        {
            return events;
        }

        /// <summary>
        /// Imports one or more map files into the open project, then renames imported messages
        /// whose names clash and gives imported topologies ids that are not yet used. The fixing
        /// relies on the new items sitting after index firstImported in both MessageModels and
        /// MessageViewModels.
        /// </summary>
        public void Handle(ImportXerEventMessage message)
        {
            OpenDialog openDialog = new OpenDialog();
            openDialog.MultiSelect = true;
            // Both extensions go into one filter entry, so the dialog lists either kind of file
            // together.
            openDialog.AddFilter("Map file", "*.xer;*.xml");

            if (!openDialog.ShowDialog(this.projectManagerView))
            {
                return;
            }

            // A file that cannot be read adds no message, so the imported ones are counted from here.
            var firstImported = this.ProjectVM.MessageViewModels.Count;
            // Each path is imported on its own, so a file that fails adds nothing and the files
            // after it are still imported.
            openDialog.Paths.ToList().ForEach(FilePath => this.ProjectVM.ImportMessageFromFile(FilePath));
            // The loaded message is sent before the renaming and id changes below, which then
            // change the imported objects in place.
            this.events?.PublishOnUIThread(new ProjectLoadedEventMessage(this.ProjectVM.ProjectFile) { Source = this });

            // Holds only the models added by this import; below it serves as the membership test
            // that picks which clashing models get renamed.
            BindableCollection<IMapMessageModel> messages = new BindableCollection<IMapMessageModel>();
            // The imported messages were appended at the end of MessageModels.
            for (var i = firstImported;
                i < this.ProjectVM.ProjectModel.MessageModels.Count(); i++)
            {
                messages.Add(this.ProjectVM.ProjectModel.MessageModels[i]);
            }


            // Groups all messages, both old and imported, that share a NameWithoutSuffix and keeps
            // only groups with two or more members.
            var sameNameMessages = from m in this.ProjectVM.ProjectModel.MessageModels
                                   group m by m.NameWithoutSuffix into g
                                   where g.Count() > 1
                                   select g;

            // Collects the reference ids of every topology the project had before this import.
            var ids = new List<ushort>();
            // Take(firstImported) restricts the scan to the messages that existed before the
            // import, so the imported topologies are not yet in the list.
            foreach (var messageModel in this.ProjectVM.ProjectModel.MessageModels.Take(firstImported))
            {
                foreach (var topology in messageModel.Topologies)
                {
                    ids.Add(topology.ReferenceId.Id);
                }
            }

            // Every imported model of a same-name group but its first model takes the first free
            // "A (n)", so the models the project had keep their names and no two share one.
            foreach (var sameNameMessage in sameNameMessages)
            {
                // Example: the project holds "A", and two files named "A" are imported. The group
                // is [A, A, A]; Skip(1) drops the existing one, the first import finds "A (1)"
                // free and the second one, seeing "A (1)" now taken, moves on to "A (2)".
                foreach (var importedMessage in sameNameMessage.Skip(1).Where(messages.Contains))
                {
                    var n = 1;
                    while (this.ProjectVM.ProjectModel.MessageModels.Any(m => m.Name == $"{importedMessage.NameWithoutSuffix} ({n})"))
                    {
                        n++;
                    }
                    importedMessage.Name = $"{importedMessage.NameWithoutSuffix} ({n})";
                }
            }

            // Walks only the message view models added by this import, at the end of the list.
            for (var i = firstImported;
                i < this.ProjectVM.MessageViewModels.Count(); i++)
            {
                // Index i here matches index i in MessageModels above, so this view model wraps
                // one of the models just imported.
                MessageViewModel messageVm = this.ProjectVM.MessageViewModels.ElementAt(i);

                foreach (var topo in messageVm.TopologyViewModels)
                {
                    // Increments the id until it is unused in the project, so an imported topology
                    // keeps its id unless another topology has it. The id is a ushort, so the
                    // increment wraps past 65535.
                    while (ids.Contains(topo.Id))
                    {
                        // Example: with ids {5, 6} already taken, an imported topology with id 5
                        // becomes 6, then 7, and 7 is added so a later topology cannot take it.
                        topo.Id++;
                    }

                    ids.Add(topo.Id);
                }
            }
        }

        /// <summary>
        /// Creates a project from the new-project dialog. It stops if the guard refuses, if the
        /// dialog is cancelled, or if the name or location is empty; otherwise it builds the
        /// folder, resets the project, adds one message, writes the file and announces it.
        /// </summary>
        public void Handle(NewProjectEventMessage message)
        {
            if (!GuardBeforeOpenProject())
            {
                return;
            }

            var viewModel = ShowNewProjectWindow();

            if (viewModel == null)
            {
                return;
            }

            // Empty input is only logged, with no message box, and nothing is created.
            if (viewModel.ProjectName == null || viewModel.ProjectName.Length == 0)
            {
                Common.Logger.GetLog().Error("Project name cannot be empty");
                return;
            }

            if (viewModel.Location == null || viewModel.Location.Length == 0)
            {
                Common.Logger.GetLog().Error("Project location cannot be empty");
                return;
            }

            // Whether a subfolder named after the project is added under the chosen location
            // depends on CreateFolderForProject.
            var projectLocPath =
                ProjectPathUtility.CreateProjectLocationPath(viewModel.Location, viewModel.ProjectName,
                    viewModel.CreateFolderForProject);
            string infoMessage = $"Creating new project at {projectLocPath}";
            Common.Logger.GetLog().Info(infoMessage);
            events.PublishOnUIThread(new InfoEventMessage(DateTime.Now, InfoLevelEnum.INFO, null, infoMessage, InfoTypeEnum.INFO));

            if (Directory.Exists(projectLocPath))
            {
                var result = MessageBoxUtility.ShowConfirmOkCancel(
                    string.Format(Common.Properties.Resources.ProjectFolderExistWarning, projectLocPath),
                    Common.Properties.Resources.ProjectFolderExist);

                if (result == MessageBoxResult.Cancel)
                {
                    infoMessage = "Canceling creation of project";
                    Common.Logger.GetLog().Info(infoMessage);
                    events.PublishOnUIThread(new InfoEventMessage(DateTime.Now, InfoLevelEnum.INFO, null, infoMessage, InfoTypeEnum.INFO));
                    return;
                }

                // After the user confirms, only files directly inside the folder are deleted;
                // subfolders and their contents stay.
                foreach (var fileName in Directory.GetFiles(projectLocPath))
                {
                    File.Delete(fileName);
                }
            }

            var projectFile = ProjectPathUtility.CreateProjectFilePath(projectLocPath, viewModel.ProjectName);

            // The reset comes before the new values so that nothing from the previous project
            // survives; author and city are cleared on purpose.
            ProjectVM.Reset();
            ProjectVM.ProjectName = viewModel.ProjectName;
            ProjectVM.Location = projectLocPath;
            ProjectVM.ProjectFile = projectFile;
            ProjectVM.Author = null;
            ProjectVM.City = null;

            ConfigurationSet config = ConfigurationSet.GetInstance();
            // Region and country code start from the general configuration's defaults.
            ProjectVM.Region = config.GeneralConfig.DefaultRegion;
            ProjectVM.CountryCode = config.GeneralConfig.DefaultCountryCode;

            // Runs the explorer's add command so that a new project starts with one message.
            this.messageExplorerVM.AddMessageCommand.Execute(null);
            // The project is written to disk before the loaded message is sent, so listeners can
            // rely on the file existing.
            ProjectVM.Write();

            events?.PublishOnUIThread(new ProjectLoadedEventMessage(projectFile));
            UpdateRecentProjectLocation();
        }

        /// <summary>
        /// Opens a .m2x project either from the path in the message, as when the file came on the
        /// command line, or from a file dialog.
        /// </summary>
        public void Handle(OpenProjectEventMessage message)
        {
            // The wait cursor must be cleared on every early return and at the end.
            Mouse.OverrideCursor = Cursors.Wait;

            if (!GuardBeforeOpenProject())
            {
                Mouse.OverrideCursor = null;
                return;
            }

            // A path given in the message skips the dialog; Reset runs only once the new file is
            // known, so cancelling the dialog keeps the current project loaded.
            if (message.location != null)
            {
                ProjectVM.Reset();
                ProjectVM.ProjectFile = message.location;
            }
            else
            {
                var openDialog = new OpenDialog();
                openDialog.AddFilter("Project files", "m2x");

                if (!openDialog.ShowDialog(this.projectManagerView))
                {
                    Mouse.OverrideCursor = null;
                    return;
                }

                ProjectVM.Reset();
                ProjectVM.ProjectFile = openDialog.Path;
            }

            // The project's location is the folder derived from its file path, and it is set
            // before Read.
            ProjectVM.Location = ProjectPathUtility.CreateProjectLocationPathFromProjectFile(ProjectVM.ProjectFile);
            // When Read fails, no loaded message is sent and the recent list stays as it was.
            if (ProjectVM.Read())
            {
                events?.PublishOnUIThread(new ProjectLoadedEventMessage(ProjectVM.ProjectFile) { Source = this });

                UpdateRecentProjectLocation();
            }
            Mouse.OverrideCursor = null;
        }

        /// <summary>
        /// Extracts a zip archive into a new subfolder of the chosen location and opens the first
        /// project file found there. Bad input, an existing subfolder or any exception leads to an
        /// error box, and the current project stays loaded.
        /// </summary>
        public void Handle(ExtractArchiveEventMessage message)
        {
            Logger.GetLog().Info("User wants to extract an archive.");

            bool okayToProceed = GuardBeforeOpenProject();
            if (!okayToProceed)
            {
                Logger.GetLog().Info("User cancel extracting an archive to continue working on the current project.");
                return;
            }

            ExtractArchiveViewModel viewModel = ShowExtractArchiveWindow();

            if (viewModel == null)
            {
                return;
            }

            string inputArchiveFilePath = viewModel.ArchivePath;
            string outputFolder = viewModel.Location;

            // These checks run in order, and only the first failing one is reported.
            if (string.IsNullOrEmpty(inputArchiveFilePath))
            {
                Logger.GetLog().Error("User did not provide an archive or provided an empty path for the archive!");
                MessageBoxUtility.ShowError(
                    string.Format(Common.Properties.Resources.FilePathMissingOrEmptyOrInvalid));
            }

            else if (!File.Exists(inputArchiveFilePath))
            {
                string inputArchiveName = Path.GetFileName(inputArchiveFilePath);

                Logger.GetLog().Error("User provided a non-existing archive!");
                MessageBoxUtility.ShowError(
                    string.Format(Common.Properties.Resources.FileWithNameNotFound, inputArchiveName));
            }

            else if (string.IsNullOrEmpty(outputFolder) || !Directory.Exists(outputFolder))
            {
                Logger.GetLog().Error("User did not provide an address (path) or provided an empty address for the project!");
                MessageBoxUtility.ShowError(
                    string.Format(Common.Properties.Resources.LocationMissingOrEmptyOrNotExist));
            }
            else
            {
                Logger.GetLog().Info($"User selects an archive at path {inputArchiveFilePath} to extract to {outputFolder}.");

                string inputArchiveName = Path.GetFileName(inputArchiveFilePath);
                string inputArchiveNameWithoutExtension = Path.GetFileNameWithoutExtension(inputArchiveName);
                // Example: archive "site.zip" with location "Work" extracts into "Work\site" (on
                // Windows).
                string outputSubfolder = Path.Combine(outputFolder, inputArchiveNameWithoutExtension);

                try
                {
                    // Extraction is refused when that subfolder already exists, so existing files
                    // are never mixed with the archive's contents.
                    if (Directory.Exists(outputSubfolder))
                    {
                        Logger.GetLog().Info($"Cannot extract archive |{inputArchiveFilePath}| because a directory with name as same as archive name is existing in directory |{outputFolder}|.");

                        MessageBoxUtility.ShowError(
                            string.Format(
                                Common.Properties.Resources.CannotExtractArchiveBecauseOutputDirectoryExists,
                                inputArchiveName, inputArchiveNameWithoutExtension, outputFolder));

                        return;
                    }

                    // Note: The ExtractToDirectory() method cannot overwrite an existing directory, nor can it overwrite existing files in a directory.
                    ZipFile.ExtractToDirectory(inputArchiveFilePath, outputSubfolder);

                    // Only the top level of the extracted folder is searched, and the first path
                    // ending in "m2x" is taken; a project file in a nested folder is not found.
                    var projectFile = Directory.GetFiles(outputSubfolder).FirstOrDefault(filePath => filePath.EndsWith("m2x"));

                    if (string.IsNullOrEmpty(projectFile))
                    {
                        Logger.GetLog().Error("Cannot open new project extracted from archive because project file (*.map2x) is missing!");
                        MessageBoxUtility.ShowError(
                            string.Format(Common.Properties.Resources.CannotOpenNewProjectExtractedFromArchiveBecauseProjectFileMissing));

                        return;
                    }

                    // The current project is reset only once a project file has been found, so
                    // every earlier failure keeps the open project untouched.
                    ProjectVM.Reset();
                    ProjectVM.ProjectFile = projectFile;
                    ProjectVM.Location = ProjectPathUtility.CreateProjectLocationPathFromProjectFile(ProjectVM.ProjectFile);
                    // When Read fails the extracted folder is left on disk, and no loaded message
                    // is sent.
                    if (!ProjectVM.Read())
                    {
                        return;
                    }

                    events?.PublishOnUIThread(new ProjectLoadedEventMessage(ProjectVM.ProjectFile) { Source = this });

                    UpdateRecentProjectLocation();
                }
                catch (UnauthorizedAccessException uaEx)
                {
                    Logger.GetLog().Error($"Cannot extract archive |{inputArchiveFilePath}| to |{outputFolder}| due to missing required permission! Exception: {uaEx.ToString()}");
                    MessageBoxUtility.ShowError(
                        string.Format(Common.Properties.Resources.CannotExtractArchiveDueToUnauthorizedAccess, inputArchiveName));
                }
                catch (ArgumentException argEx)
                {
                    Logger.GetLog().Error($"Cannot extract archive |{inputArchiveFilePath}| to |{outputFolder}| because input file path/location is invalid! Exception: {argEx.ToString()}");
                    MessageBoxUtility.ShowError(
                        string.Format(Common.Properties.Resources.CannotExtractArchiveDueToInvalidPath, inputArchiveName));
                }
                catch (DirectoryNotFoundException dirNotFoundEx)
                {
                    Logger.GetLog().Error($"Cannot extract archive |{inputArchiveFilePath}| to |{outputFolder}| because input file path/location is invalid! Exception: {dirNotFoundEx.ToString()}");
                    MessageBoxUtility.ShowError(
                        string.Format(Common.Properties.Resources.CannotExtractArchiveDueToInvalidPath, inputArchiveName));
                }
                catch (PathTooLongException pathTooLongEx)
                {
                    Logger.GetLog().Error($"Cannot extract archive |{inputArchiveFilePath}| to |{outputFolder}| because path of new file(s) is too long! Exception: {pathTooLongEx.ToString()}");
                    MessageBoxUtility.ShowError(
                        string.Format(Common.Properties.Resources.CannotExtractArchiveDueToOutputPathTooLong, inputArchiveName, outputFolder));
                }
                catch (InvalidDataException invDataEx)
                {
                    Logger.GetLog().Error($"Cannot extract archive |{inputArchiveFilePath}| to |{outputFolder}| because provided archive contains invalid data! Exception: {invDataEx.ToString()}");
                    MessageBoxUtility.ShowError(
                        string.Format(Common.Properties.Resources.CannotExtractArchiveDueToInvalidArchive, inputArchiveName));
                }
                catch (Exception ex)
                {
                    Logger.GetLog().Error($"Cannot extract archive |{inputArchiveFilePath}| to |{outputFolder}| due to internal error! Exception: {ex.ToString()}");
                    MessageBoxUtility.ShowError(
                        string.Format(Common.Properties.Resources.CannotExtractArchiveDueToInternalError, inputArchiveName));
                }
            }
        }

        /// <summary>
        /// Adds the current project file to the recent list kept in the configuration, then
        /// rebuilds the bound list from that configuration so the order and content match what it
        /// stores.
        /// </summary>
        private void UpdateRecentProjectLocation()
        {
            var generalConfig = ConfigurationSet.GetInstance().GeneralConfig;

            generalConfig.AddRecentLocation(this.ProjectVM.ProjectFile);
            ProjectVM.RecentProjectLocationList = new BindableCollection<string>(generalConfig.RecentProjectLocations.Select(location => location.LocationPath));
        }

        /// <summary>
        /// Drives the property grid: whatever object another view publishes becomes the selection.
        /// </summary>
        public void Handle(SelectObjectEventMessage message)
        {
            SelectedObject = message.SelectedObject;
        }

        public void Handle(UpdateProjectModelEventMessage message)
        {
            // Ignores the updates the project view model publishes itself (reset, read, import),
            // which set the status on their own; any other sender marks the project as edited.
            if (message.Sender == ProjectVM)
            {
                return;
            }

            ProjectVM.ProjectStatus = ProjectStatusEnum.MODIFIED;
        }

        /// <summary>
        /// Opens the Intersection editor for a topology, or brings its existing editor window to
        /// the front. A project that is not saved must first be confirmed, checked and written, so
        /// the editor works from the saved file.
        /// </summary>
        public void Handle(OpenTopologyEditorEventMessage message)
        {
            if (message?.TopologyVM == null)
            {
                return;
            }

            // Any status other than SAVED asks first; cancelling, or a failed CheckProject, opens
            // nothing.
            if (this.projectModel.ProjectStatus != ProjectStatusEnum.SAVED)
            {
                var result = MessageBoxUtility.ShowConfirmOkCancel(
                    Common.Properties.Resources.MessageConfirmSaveProjectBeforeOpeningEditor);

                if (result != MessageBoxResult.OK)
                {
                    Common.Logger.GetLog().Info("Abort opening Intersection Editor");
                    return;
                }

                // The false argument is passed straight to CheckProject; when the check fails, the
                // project is not written and no editor opens.
                if (!ProjectVM.CheckProject(false))
                    return;

                ProjectVM.Write();
            }

            // A topology can have at most one editor; a second request restores and activates the
            // editor already open for it.
            if (!topoToIntersectionDict.ContainsKey(message.TopologyVM))
            {
                var topologyVM = message.TopologyVM;
                topologyVM.IsEditingInIntersectionEditor = true;

                Logger.GetLog().Info($"Opening Topology Editor for topology {topologyVM.Region}-{topologyVM.Id}-{topologyVM.Name}");
                OpenIntersectionEditor(topologyVM);
            }
            else
            {
                // Setting WindowState to Normal first brings back a minimized window before
                // Activate focuses it.
                var intersectionVM = topoToIntersectionDict[message.TopologyVM];
                var view = (IntersectionEditorView)intersectionVM.GetView();
                view.WindowState = WindowState.Normal;
                view.Activate();
            }

            // The selected topology may now have an open editor, which makes the grid read-only.
            NotifyOfPropertyChange("IsSelectedObjectReadOnly");
        }

        /// <summary>
        /// Runs when an editor closes. It reloads the edited topology from its file and removes
        /// that editor from all three dictionaries. The indexer below requires the editor to have
        /// been opened through OpenIntersectionEditor.
        /// </summary>
        public void Handle(IntersectionEditorCloseEventMessage message)
        {
            string fileName = Path.GetFileName(message.IntersectionEditorVM.TopologyFullPath);


            // The file name alone identifies the topology in the project, so the project picks up
            // the changes the editor saved.
            this.ProjectVM.ReloadTopology(fileName);

            // Subscribe was called on this editor's own aggregator in OpenIntersectionEditor;
            // unsubscribing here ends that link.
            message.IntersectionEditorVM.EventAggregator.Unsubscribe(this);
            intersectionToContainer.Remove(message.IntersectionEditorVM);

            // The flag is cleared and both map entries are removed together, which keeps the two
            // dictionaries inverse.
            TopologyViewModel topologyVM = intersectionToTopoDict[message.IntersectionEditorVM];
            topologyVM.IsEditingInIntersectionEditor = false;

            intersectionToTopoDict.Remove(message.IntersectionEditorVM);
            topoToIntersectionDict.Remove(topologyVM);
            NotifyOfPropertyChange("IsSelectedObjectReadOnly");

            // Runs right after the editor's container and view model are no longer referenced from
            // this class; the wait cursor is cleared afterwards.
            GC.Collect();
            Mouse.OverrideCursor = null;
        }

        /// <summary>
        /// The export dialog is modal over the project manager and uses the project set on ExportVM
        /// by its import setter.
        /// </summary>
        public void Handle(ExportEventMessage message)
        {
            this.windowManager.ShowDialog(this.ExportVM);
        }

        /// <summary>
        /// Lets the user pick a license file, validates it, and only then backs up the current
        /// license and overwrites the one in the configuration folder. Any exception during this
        /// shows a failure box and logs the message.
        /// </summary>
        public void Handle(ImportLicenseEventMessage message)
        {
            OpenDialog openDialog = new OpenDialog();
            openDialog.AddFilter(Common.Properties.Resources.Map2xLicenseFile, "ini");

            if (!openDialog.ShowDialog(projectManagerView))
            {
                return;
            }

            var inputLicensePath = openDialog.Path;
            var outputLicensePath = ApplicationPathUtility.GetLicenseFileInConfigFolderPath();

            try
            {
                LicenseStatusCode licenseStatusCode = default(LicenseStatusCode);
                // Validation runs on the chosen file before anything is copied, so an invalid file
                // leaves the installed license unchanged and reports the reason from its status
                // code.
                bool valid = LicenseManager.VerifyLicense(inputLicensePath, out licenseStatusCode);

                if (!valid)
                {
                    MessageBoxUtility.ShowError(LicenseManager.GetMessage(licenseStatusCode));
                }
                else
                {
                    // The backup is made first because the copy below overwrites the existing
                    // license file.
                    LicenseManager.CopyCurrentLicenseFileToBackupLicenseFolder();
                    File.Copy(inputLicensePath, outputLicensePath, true);

                    // Refreshes everything that depends on the license: validity, the warning and
                    // its visibility, and the title's facility part.
                    this.IsLicenseValid = true;
                    NotifyOfPropertyChange(() => LicenseExpirationWarning);
                    NotifyOfPropertyChange(() => IsLicenseExpirationWarningVisible);
                    UpdateWindowTitle();

                    MessageBoxUtility.ShowInfo(Common.Properties.Resources.LicenseImportSuccessfulMessage);
                }
            }
            catch (Exception e)
            {
                MessageBoxUtility.ShowError(Common.Properties.Resources.LicenseImportFailureMessage);
                Logger.GetLog().Error("Cannot import license file " + e.Message);
            }
        }

        /// <summary>
        /// Call-back for window reading to check command line for file given to open.
        /// </summary>
        protected override void OnViewLoaded(object view)
        {
            // Keeps the window for dialog ownership, and decides what to show first from the
            // command line, the recent list and the license.
            base.OnViewLoaded(view);
            projectManagerView = view as Window;

            ProjectVM.OwnerWindow = projectManagerView;

            // args[0] is the program itself, so a file passed to the program is args[1].
            string[] args = System.Environment.GetCommandLineArgs();
            Logger.GetLog().Info(args);

            // First argument is the name of the program.
            if (args != null && args.Count() > 1)
            {
                var filepath = args[1];

                // The extension check ignores case, so ".M2X" also opens. Another argument does
                // nothing, and no recent dialog is shown either.
                if (filepath != null && filepath.ToLower().EndsWith(".m2x"))
                {
                    var eventAggregator = IoC.Get<IEventAggregator>(null);
                    eventAggregator?.PublishOnUIThread(new OpenProjectEventMessage() { location = filepath });
                }
            }
            else if (ConfigurationSet.GetInstance().GeneralConfig.RecentProjectLocations.Count > 0 && IsLicenseValid)
            {
                // With no file argument, a valid license and at least one recent project, the
                // recent-projects dialog opens.
                windowManager.ShowDialog(IoC.Get<RecentProjectViewModel>(null));
            }
            else if (!IsLicenseValid)  // If license not found, then show about dialog.
            {
                // With no file argument and no valid license, the about dialog opens instead.
                events.PublishOnUIThread(new AboutEventMessage());
            }
        }

        /// <summary>
        /// Use this method to guard before open project/archive.
        /// </summary>
        /// <returns>True if do not any error.</returns>
        private bool GuardBeforeOpenProject()
        {
            // Returns false with no message while an editor is open; callers only log or return,
            // so opening another project then does nothing.
            if (topoToIntersectionDict.Count > 0)
            {
                return false;
            }

            // A modified project asks Yes, No or Cancel; Yes requests a save and continues, No
            // discards the changes, and anything else stops the open.
            if (ProjectVM.ProjectStatus == ProjectStatusEnum.MODIFIED)
            {
                var result = MessageBoxUtility.ShowConfirmYesNoCancel(Common.Properties.Resources.AskToSave);

                switch (result)
                {
                    case MessageBoxResult.Yes:
                        // Only publishes the save request; this method does not check whether the
                        // save succeeded.
                        events?.PublishOnUIThread(new SaveProjectEventMessage());
                        break;
                    case MessageBoxResult.No:
                        break;
                    default:
                        return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Shows the new-project dialog modally and returns its view model only when the user
        /// confirmed it; otherwise it returns null.
        /// </summary>
        private NewProjectViewModel ShowNewProjectWindow()
        {
            // A new container for each call gives a new dialog view model, so no earlier input
            // carries over.
            CompositionContainer container = ContainerUtils.CreateCompositionContainer();
            NewProjectViewModel viewModel = container.GetExportedValue<NewProjectViewModel>();
            windowManager.ShowDialog(viewModel);

            if (viewModel.State == DialogState.OK)
            {
                return viewModel;
            }
            else
            {
                return null;
            }
        }

        private ExtractArchiveViewModel ShowExtractArchiveWindow()
        {
            Logger.GetLog().Info("Shows extract archive window/dialog to let user select archive file and modify/define new project location.");
            // Same pattern as the new-project dialog: a new container, a modal dialog, and null
            // unless its state is OK.
            CompositionContainer container = ContainerUtils.CreateCompositionContainer();
            ExtractArchiveViewModel viewModel = container.GetExportedValue<ExtractArchiveViewModel>();
            windowManager.ShowDialog(viewModel);

            if (viewModel.State == DialogState.OK)
            {
                Logger.GetLog().Info("User presses \"OK\" button on extract archive window/dialog.");
                return viewModel;
            }
            else
            {
                Logger.GetLog().Info("User cancels extracting archive from extracting archive window/dialog.");
                return null;
            }
        }

        /// <summary>
        /// Each editor gets its own composition container, so its imported parts, including its
        /// EventAggregator, are separate from the project manager's and from other editors'.
        /// </summary>
        private void OpenIntersectionEditor(TopologyViewModel topologyVM)
        {
            var container = ContainerUtils.CreateCompositionContainer();
            var editorVM = container.GetExportedValue<IntersectionEditorViewModel>();

            // Both map entries are written before the window is shown, so IsSelectedObjectReadOnly
            // and the guards already see this editor as open.
            topoToIntersectionDict[topologyVM] = editorVM;
            intersectionToTopoDict[editorVM] = topologyVM;
            editorVM.TopologyFullPath = topologyVM.FilePath;

            // Keeps the container alive for the lifetime of the editor; the close handler removes
            // it.
            intersectionToContainer[editorVM] = container;

            // Subscribing on the editor's own aggregator is what lets this manager receive its
            // close message.
            editorVM.EventAggregator.Subscribe(this);

            Action dispatchAction = new System.Action(() =>
            {
                windowManager.ShowWindow(editorVM);
                Mouse.OverrideCursor = null;
            });

            // The window is shown through the dispatcher at Send priority rather than inside this
            // handler, and the cursor is reset only once it is shown.
            Application.Current.Dispatcher.BeginInvoke(dispatchAction, DispatcherPriority.Send);
        }

        /// <summary>
        /// Handler for the project model's PropertyChanged, attached in the constructor.
        /// </summary>
        private void ProjectModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            UpdateWindowTitle();
        }

        /// <summary>
        /// Builds the title from the version, the license facility and the project state. Example:
        /// version 1.2.3, facility "Lab", project "P" unsaved gives "Map2X 1.2.3 - Project Manager
        /// [Lab] - P*"; with no facility the brackets hold the unregistered resource text.
        /// </summary>
        private void UpdateWindowTitle()
        {
            var facility = LicenseManager.GetFacility();
            var registrationStatus = String.IsNullOrEmpty(facility) ? "[" + Common.Properties.Resources.UNREGISTERED + "]" : "[" + facility + "]";
            // A null project name leaves out the " - name" part, and a null string adds nothing
            // when concatenated.
            var project = projectModel.ProjectName != null ? " - " + ProjectVM.ProjectName : null;
            // The asterisk appears only when the project has a file and its status is anything
            // other than SAVED.
            var modified = projectModel.ProjectFile != null && projectModel.ProjectStatus != ProjectStatusEnum.SAVED ? "*" : null;
            var version = AssemblyVersion.GetEntryAssemblyVersion3();
            var baseTitle = string.Format(BASE_WINDOW_TITLE, version);
            WindowTitle = baseTitle + " " + registrationStatus + project + modified;
        }

        /// <summary>
        /// Two-step expiry: the first tick that finds the license expired shows a box saying the
        /// application will stop in ExpirationCheckTimespan minutes and sets the flag, and the next
        /// tick shuts it down.
        /// </summary>
        private void CheckExpirationTimer_Tick(object sender, EventArgs e)
        {
            // Once the flag is set, the shutdown happens on this tick without checking the date
            // again.
            if (this.shutdown)
            {
                Application.Current.Shutdown();
            }
            else
            {
                // An unreadable date counts as 0 days here too, so it also leads to the shutdown
                // notice.
                if (GetDaysBeforeExipration() <= 0)
                {
                    MessageBoxUtility.ShowInfo(
                        LicenseManager.GetMessage(LicenseStatusCode.EXPIRED) + " " +
                        string.Format(Common.Properties.Resources.Shutdown_Map2x, ExpirationCheckTimespan));
                    this.shutdown = true;
                }

                NotifyOfPropertyChange(() => LicenseExpirationWarning);
                NotifyOfPropertyChange(() => IsLicenseExpirationWarningVisible);
            }
        }

        /// <summary>
        /// Whole days from today's date to the license's expiration date. It returns 0 when the
        /// date string does not parse, and a negative number once the date has passed.
        /// </summary>
        private int GetDaysBeforeExipration()
        {
            var daysBefore = 0;

            DateTime expirationDate;
            if (DateTime.TryParse(LicenseManager.GetExpirationDate(), out expirationDate))
            {
                // Today's date at midnight is subtracted, and the cast truncates toward zero: an
                // expiration seven days away gives 7, and a date two days past gives −2.
                daysBefore = (int)(expirationDate - DateTime.Now.Date).TotalDays;
            }

            return daysBefore;
        }

        /// <summary>
        /// Checks that the region text parses as an unsigned 16-bit number; any exception in this
        /// block, such as text that is not a number or is above 65535, resets the project's region
        /// and country code to the configured defaults.
        /// </summary>
        public void RegionField_Validate()
        {
            try
            {
                // Reads the raw text of the view's editor rather than the bound value, so text
                // that cannot bind is also caught. Empty text is accepted as it is.
                var regionEditor = (GetView() as ProjectManagerView).RegionField;
                if (!string.IsNullOrEmpty(regionEditor.Text))
                {
                    var x = Convert.ToUInt16(regionEditor.Text);
                }
            }
            catch (Exception)
            {
                // On failure, both region and country code return to the configured defaults, not
                // only the region.
                var config = ConfigurationSet.GetInstance();
                ProjectVM.Region = config.GeneralConfig.GetDefaultRegion();
                ProjectVM.CountryCode = config.GeneralConfig.GetDefaultCountryCode();
            }
        }

        /// <summary>
        /// Validates property-grid edits by the selected object's type and the edited row's path.
        /// Rows not listed here are left as the grid set them.
        /// </summary>
        public void PropertyGridControl_ValidateCell(ValidateCellEventArgs args)
        {
            var location = ProjectVM.Location;

            if (SelectedObject is MessageViewModel)
            {
                // A message name must first pass the character check. When it does, the too-long
                // text is set as the error, and validity then depends only on the length of the
                // resulting path.
                if ("Name".Equals(args.Row.Path))
                {
                    var errorMessage = Common.Properties.Resources.ErrorMessageNameIsInvalid;
                    args.IsValid = MessageViewModel.ValidateNameCharacter(args.NewValue as string);

                    if (args.IsValid)
                    {
                        var name = args.NewValue as string;
                        var messagePath = location + Path.DirectorySeparatorChar.ToString() + name;
                        // The longest allowed name is the maximum path length minus the location's
                        // length minus one separator. For example, a 40-character location leaves
                        // MAXIMUM_PATH_LENGTH − 41 characters.
                        var maxNameLength = ProjectPathUtility.MAXIMUM_PATH_LENGTH - location.Length - Path.DirectorySeparatorChar.ToString().Length;
                        args.IsValid = ProjectPathUtility.ValidatePathLength(messagePath);
                        errorMessage = string.Format(Common.Properties.Resources.ErrorMessageNameIsTooLong, maxNameLength);
                    }

                    args.ErrorContent = errorMessage;
                }
            }
            else if (SelectedObject is TopologyViewModel)
            {
                if ("Name".Equals(args.Row.Path))
                {
                    // For topologies, each row has its own validator and error text; validity
                    // comes only from that validator.
                    args.IsValid = TopologyViewModel.ValidateName(args.NewValue as string);
                    args.ErrorContent = string.Format(Common.Properties.Resources.InvalidName, Common.Properties.Resources.NameOfTopology);
                }
                else if ("Region".Equals(args.Row.Path))
                {
                    args.IsValid = TopologyViewModel.ValidateRegion(args.NewValue as ushort?);
                    args.ErrorContent = Common.Properties.Resources.ErrorEnteredValueIsOutOfRange;
                }
                else if ("Id".Equals(args.Row.Path))
                {
                    // The new value is converted to an unsigned 16-bit number before the id is
                    // checked.
                    args.IsValid = TopologyViewModel.ValidateID(Convert.ToUInt16(args.NewValue));
                    args.ErrorContent = Common.Properties.Resources.ErrorEnteredValueIsOutOfRange;
                }
                else if ("CountryCode".Equals(args.Row.Path))
                {
                    args.IsValid = TopologyViewModel.ValidateCountryCode(args.NewValue as string);
                    args.ErrorContent = "Country code of topology must contain exactly 2 nonnumerical characters!";
                }
            }
        }

        /// <summary>
        /// Any edit the property grid completes marks the project as modified, which also adds the
        /// title's asterisk.
        /// </summary>
        public void PropertyGridControl_CellValueChanged()
        {
            ProjectVM.ProjectStatus = ProjectStatusEnum.MODIFIED;
        }

        /// <summary>
        /// Handles an event message requesting a new project be created.
        /// </summary>
        /// <remarks>
        /// This would be easy to pass the ToolBar VM we are in too.
        /// </remarks>
        public void ControlNPressed()
        {
            // Runs the toolbar's new-project command through the same enabled check as its button.
            RunToolBarCommand(ToolBarVM.NewProjectCommand);
        }

        /// <summary>
        /// Handles an event message requesting a project be opened.
        /// </summary>
        /// <remarks>
        /// This would be easy to pass the ToolBar VM we are in too.
        /// </remarks>
        public void ControlOPressed()
        {
            RunToolBarCommand(ToolBarVM.OpenProjectCommand);
        }

        /// <summary>
        /// Handles an event message requesting that the user extract an archive.
        /// </summary>
        /// <remarks>
        /// This would be easy to pass the ToolBar VM we are in too.
        /// </remarks>
        public void ControlUPressed()
        {
            RunToolBarCommand(ToolBarVM.ExtractArchiveCommand);
        }

        /// <summary>
        /// Handles an event message requesting that the project be saved.
        /// </summary>
        /// <remarks>
        /// This would be easy to pass the ToolBar VM we are in too.
        /// </remarks>
        public void ControlSPressed()
        {
            RunToolBarCommand(ToolBarVM.SaveProjectCommand);
        }

        /// <summary>
        /// Handles an event message requesting that the project be archived.
        /// </summary>
        /// <remarks>
        /// This would be easy to pass the ToolBar VM we are in too.
        /// </remarks>
        public void ControlAPressed()
        {
            RunToolBarCommand(ToolBarVM.ArchiveProjectCommand);
        }

        /// <summary>
        /// Handles an event message requesting that the project be exported.
        /// </summary>
        /// <remarks>
        /// This would be easy to pass the ToolBar VM we are in too.
        /// </remarks>
        public void ControlEPressed()
        {
            RunToolBarCommand(ToolBarVM.ExportCommand);
        }

        /// <summary>
        /// Handles an event message requesting that map message files be imported.
        /// </summary>
        /// <remarks>
        /// This would be easy to pass the ToolBar VM we are in too.
        /// </remarks>
        public void ControlIPressed()
        {
            RunToolBarCommand(ToolBarVM.ImportXerCommand);
        }

        /// <summary>
        /// Handles an event message requesting that the project be checked.
        /// </summary>
        /// <remarks>
        /// This would be easy to pass the ToolBar VM we are in too.
        /// </remarks>
        public void ControlPPressed()
        {
            RunToolBarCommand(ToolBarVM.CheckCommand);
        }

        /// <summary>
        /// A project shortcut does what its toolbar button does, and only when that button is
        /// enabled (licence and project state).
        /// </summary>
        private static void RunToolBarCommand(ICommand command)
        {
            if (command.CanExecute(null))
            {
                command.Execute(null);
            }
        }

        /// <summary>
        /// Handles an event message requesting that the messages view be activated (focus).
        /// </summary>
        /// <remarks>
        /// This would be easy to pass the ToolBar VM we are in too.
        /// </remarks>
        public void ControlMPressed()
        {
            // Unlike the toolbar shortcuts, this one publishes its message with no enabled check;
            // whatever handles the message decides what happens.
            this.events?.PublishOnUIThread(new SelectMessageEventMessage());
        }

        /// <summary>
        /// Handles an event message requesting that the intersections view be activated (focus).
        /// </summary>
        /// <remarks>
        /// This would be easy to pass the ToolBar VM we are in too.
        /// </remarks>
        public void ControlTPressed()
        {
            // Publishes directly, with no check, like the other focus shortcuts.
            this.events?.PublishOnUIThread(new SelectIntersectionByShortKeyEventMessage());
        }

        /// <summary>
        /// Handles an event message requesting that the selected intersection (topology) be opened in the Intersection
        /// editor.
        /// </summary>
        /// <remarks>
        /// This would be easy to pass the ToolBar VM we are in too.
        /// </remarks>
        public void ControlYPressed()
        {
            // The subscriber that handles this message decides which topology is selected, and the
            // editor then opens through the OpenTopologyEditorEventMessage handler.
            this.events?.PublishOnUIThread(new OpenSelectedIntersectionEventMessage());
        }

        /// <summary>
        /// Handles an event message requesting that a license file be imported.
        /// </summary>
        /// <remarks>
        /// This would be easy to pass the ToolBar VM we are in too.
        /// </remarks>
        public void ControlXPressed()
        {
            // Publishes the same message the menu uses, so it reaches this class's own license
            // import handler.
            this.events?.PublishOnUIThread(new ImportLicenseEventMessage());
        }


        /// <summary>
        /// Closes the Intersection editor of the selected topology; the editor then sends its own
        /// close message, which Handle(IntersectionEditorCloseEventMessage) takes.
        /// </summary>
        public void ControlPlusPressed()
        {
            // Does nothing when the selection is not a topology or the topology has no open
            // editor.
            if (SelectedObject is TopologyViewModel topologyVM && topoToIntersectionDict.TryGetValue(topologyVM, out var editorVM))
            {
                editorVM.TryClose();
            }
        }




    }
}

/*
 * Backs one project window: it holds a single project model, exposes its fields as bindable
 * properties, and handles menu events sent through the Caliburn.Micro event aggregator. Saving and
 * archiving first run a plausibility check. Exporting runs a check too. Every issue found is
 * posted as an info event. A fatal project issue blocks saving, while export is blocked by any
 * error or fatal message issue. Read and ImportMessageFromFile fill the model first and then build
 * one MessageViewModel per message and one TopologyViewModel per topology, so the model lists and
 * the view model lists must stay in step.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO.Compression;
using System.Windows;
using Caliburn.Micro;
using Common.Attributes;
using Common.Config;
using Common.EventMessages;
using Common.Utilities;
using J2735.Checks;
using J2735.Models;
using J2735.Utilities;
using Map2x.EventMessages;
using Common.ViewModels;
using System.IO;
using Common;
using Common.Properties;
using System.Windows.Forms;
using J2735;
using DialogResult = System.Windows.Forms.DialogResult;
using System.Linq;

namespace Map2x.ViewModels
{
    /// <summary>
    /// MEF exports this class under its own type. With the non-shared policy below, each import
    /// gets a fresh instance with its own project model.
    /// </summary>
    [Export (typeof (ProjectViewModel))]
    // creates a view model for each project which opens and assumes the project will only 
    // have one message loaded at a time
    [PartCreationPolicy (CreationPolicy.NonShared)] 
    public class ProjectViewModel : BaseViewModel,
        IHandle<SaveProjectEventMessage>, IHandle<ArchiveProjectEventMessage>,
        IHandle<CheckProjectEventMessage>, IHandle<AddMessageEventMessage>, IHandle<RemoveMessageEventMessage>,
        IHandle<ExportMessageEventMessage>, IHandle<SettingEventMessage>, IHandle<AboutEventMessage>
    {
        /// <summary>
        /// Shows the setting and about dialogs modally when their events arrive.
        /// </summary>
        private IWindowManager windowManager;
        /// <summary>
        /// Validates the whole project model. A fatal issue from it stops a save or an archive.
        /// </summary>
        private ProjectModelCheck projectModelCheck;
        /// <summary>
        /// Validates one message model just before export. Unlike the project check, any issue at
        /// error level also blocks export.
        /// </summary>
        private MapMessageModelCheck mapMessageModelCheck;
        /// <summary>
        /// Filled once in the constructor from the configured recent project locations. It does not
        /// follow later configuration changes unless the property is set again.
        /// </summary>
        private BindableCollection<string> recentProjectList;
        /// <summary>
        /// Created by ModelFactory in the constructor and never replaced. Reset clears its contents
        /// instead, so the bindings keep pointing at the same object.
        /// </summary>
        private IProjectModel projectModel;

        /// <summary>
        /// The ProjectModel
        /// </summary>
        public IProjectModel ProjectModel
        {
            get { return projectModel; }
            private set { projectModel = value; }
        }

        // Held as object so that this view model also loads where WPF's PresentationFramework is
        // absent (the tests under Mono); a field of type Window would stop the type from loading.
        private object ownerWindow;
        /// <summary>
        /// The setter accepts any Window. The getter gives null when nothing was set, and that null
        /// is what ExportMessage's folder dialog receives as owner.
        /// </summary>
        public Window OwnerWindow { get => ownerWindow as Window; set => ownerWindow = value; }

        /// <summary>
        /// Every getter and setter below forwards straight to projectModel. The setters raise
        /// change notification so bound views refresh.
        /// </summary>
        public string ProjectName
        {
            get { return projectModel.ProjectName; }
            set
            {
                projectModel.ProjectName = value;
                NotifyOfPropertyChange (() => ProjectName);
                // Editing is only enabled once the project has a name. Clearing the name to null
                // disables it again.
                EditingEnabled = projectModel.ProjectName != null;
            }
        }
        public string Location
        {
            get { return projectModel.Location; }
            set
            {
                projectModel.Location = value;
                NotifyOfPropertyChange (() => Location);
            }
        }
        public string ProjectFile
        {
            get { return projectModel.ProjectFile; }
            set
            {
                projectModel.ProjectFile = value;
                NotifyOfPropertyChange (() => ProjectFile);
            }
        }
        public string Author
        {
            get { return projectModel.Author; }
            set
            {
                projectModel.Author = value;
                NotifyOfPropertyChange (() => Author);
            }
        }
        public string City
        {
            get { return projectModel.City; }
            set
            {
                projectModel.City = value;
                NotifyOfPropertyChange (() => City);
            }
        }
        /// <summary>
        /// A stored region of 0 counts as unset. In that case the configured default is shown
        /// instead, and the model itself keeps 0.
        /// </summary>
        public ushort Region
        {
            get
            {
                if (projectModel.Region == 0)  //when new project, retrieve region from config
                {
                    // The configuration is read on every get. A default changed elsewhere
                    // therefore shows up at the next binding refresh without a notification.
                    ConfigurationSet c = ConfigurationSet.GetInstance ();
                    return c.GeneralConfig.DefaultRegion;
                }
                else return projectModel.Region;
            }
            set
            {
                projectModel.Region = value;
                NotifyOfPropertyChange (() => Region);
            }
        }
        public string CountryCode
        {
            get
            {
                // A null or empty stored code counts as unset and falls back to the configured
                // default country code. Any other value, including whitespace, is returned as
                // stored.
                if (projectModel.CountryCode == null || projectModel.CountryCode.Equals (string.Empty)) //when new project, retrieve from config
                {
                    ConfigurationSet c = ConfigurationSet.GetInstance ();
                    return c.GeneralConfig.DefaultCountryCode;
                }
                else return projectModel.CountryCode;
            }
            set
            {
                projectModel.CountryCode = value;
                NotifyOfPropertyChange (() => CountryCode);
            }
        }
        public BindableCollection<String> RecentProjectLocationList
        {
            get
            {
                return recentProjectList;
            }
            set
            {
                recentProjectList = value;
                NotifyOfPropertyChange (() => RecentProjectLocationList);
            }
        }
        /// <summary>
        /// Holds one entry per message in projectModel.MessageModels, in the same order. Read, both
        /// AddMessage overloads and RemoveMessage change the two lists together.
        /// </summary>
        public BindableCollection<MessageViewModel> MessageViewModels { get; private set; }

        private bool editingEnabled;
        public bool EditingEnabled
        {
            get
            {
                return editingEnabled;
            }
            set
            {
                editingEnabled = value;
                NotifyOfPropertyChange (() => EditingEnabled);
            }
        }

        private SettingViewModel settingVM;
        [Import]
        public SettingViewModel SettingVM
        {
            get { return settingVM; }
            set { settingVM = value; }
        }

        private AboutViewModel aboutVM;
        [Import]
        public AboutViewModel AboutVM
        {
            get { return aboutVM; }
            set { aboutVM = value; }
        }

        /// <summary>
        /// The setter writes the model status without raising change notification.
        /// </summary>
        public ProjectStatusEnum ProjectStatus { 
            get { return projectModel.ProjectStatus; }
            set { projectModel.ProjectStatus = value; } 
        }

        public bool CanCreateNewProject {
            // This is false while no ProjectManagerVM has been assigned. Otherwise it is true only
            // when the manager has no active intersection view model.
            get { return ProjectManagerVM != null ? ProjectManagerVM.HasActiveIntersectionVM == false : false; }
        }

        public ProjectManagerViewModel ProjectManagerVM { get; set; }

        [ImportingConstructor]
        public ProjectViewModel (IEventAggregator events, IWindowManager windowManager) : base (events)
        {
            this.windowManager = windowManager;

            // The model and both checkers are built here and live as long as this view model.
            projectModel = ModelFactory.CreateProjectModel ();
            projectModelCheck = new ProjectModelCheck ();
            mapMessageModelCheck = new MapMessageModelCheck ();

            recentProjectList = new BindableCollection<string> ();
            
            List<RecentProjectLocation> rpList = ConfigurationSet.GetInstance ()
                .GeneralConfig.RecentProjectLocations;
            // Only the location path of each configured entry is kept, in configuration order.
            foreach (RecentProjectLocation locationPath in rpList)
            {
                recentProjectList.Add (locationPath.LocationPath);
            }


            MessageViewModels = new BindableCollection<MessageViewModel> ();
        }
        String messageName = string.Empty;

        /// <summary>
        /// Handle save project button push
        /// </summary>
        /// <param name="message"></param>
        public void Handle (SaveProjectEventMessage message)
        {
            // Passing false only suppresses the success box. Issues are still posted, and any
            // fatal one shows an error box and returns false, so nothing is written.
            if (CheckProject( /*showMessageBox*/ false) == false) /// User should be notified about every project error, no error skipping!
            {
                return;
            }
            // It is reached when the check returns true, which includes projects that have only
            // non-fatal errors or warnings.
            SaveProject ();

        }
        public void Handle (ArchiveProjectEventMessage message)
        {
            // The dialog is disposed when this block ends. Its chosen FileName is used only inside
            // the block.
            using (SaveFileDialog dlg = new SaveFileDialog ())
            {
                dlg.Title = Resources.ArchiveProject;
                // With AddExtension on, a name typed without an extension gets .m2z appended. For
                // example, "Town" becomes "Town.m2z".
                dlg.DefaultExt = "m2z";
                dlg.AddExtension = true;
                dlg.Filter = Resources.Map2xArchiveFile + " (*.m2z)|*.m2z";
                dlg.InitialDirectory = projectModel.Location;
                dlg.FileName = projectModel.ProjectName;
                DialogResult result = dlg.ShowDialog ();

                if (result == DialogResult.OK)
                {
                    Logger.GetLog().Info(@$"User archives project |{projectModel.ProjectName}| at |{projectModel.Location}|. Path of output archive/file (defined by user) is |{dlg.FileName}|");

                    // The check runs only after the user picks a target. Cancelling the dialog
                    // therefore neither checks nor saves.
                    if (CheckProject( /*showMessageBox*/ false) == false) /// User should be notified about every project error, no error skipping!
                    {
                        return;
                    }

                    // Saving first puts the current state on disk, so the archive, which zips the
                    // files in the project folder, contains the latest edits.
                    SaveProject ();
                    ArchiveProject (dlg.FileName);
                }
            }
        }

        /// <summary>
        /// This function will write the appropriate values to the config
        /// file before calling the Write() method to save the actual project.
        /// </summary>
        private void SaveProject ()
        {
            Logger.GetLog().Info(@$"Start saving project |{projectModel.ProjectName}| at |{projectModel.Location}|.");

            Write ();

            ConfigurationSet config = ConfigurationSet.GetInstance ();
            config.GeneralConfig.DefaultRegion = this.Region;
            config.GeneralConfig.DefaultCountryCode = this.CountryCode;
            config.WriteConfigFile (ConfigConstants.CONFIG_PATH);

            Logger.GetLog().Info(@$"Finish saving project |{projectModel.ProjectName}| at |{projectModel.Location}|. Project was saved successfully.");
        }
        /// <summary>
        /// This function will archive the current project directory to the given file path.
        /// Project directory includes project file and all message.
        /// </summary>
        /// <param name="archiveFilePath">Input archive (*.m2z) file path.</param>
        private void ArchiveProject (String archiveFilePath)
        {
            Logger.GetLog().Error(@$"Start archiving project |{projectModel.ProjectName}| at |{projectModel.Location}|. Path of output archive/file (defined by user) is |{archiveFilePath}|.");

            try
            {
                // An existing archive is removed and recreated rather than updated, so entries
                // from an earlier archive never survive.
                if (File.Exists (archiveFilePath))
                {
                    Logger.GetLog().Error(@$"File with path is |{archiveFilePath}| already exists -> delete it.");
                    File.Delete (archiveFilePath);
                }

                Logger.GetLog().Error(@$"Create a new file with path is |{archiveFilePath}|.");
                using (FileStream fs = File.Create (archiveFilePath))
                {
                    // The archive is opened on the new, empty file stream. Disposing it at the end
                    // of this block writes the zip directory to the stream.
                    using (ZipArchive archive = new ZipArchive (fs, ZipArchiveMode.Update))
                    {
                        // Directory.GetFiles lists only the top level of the project folder, so
                        // files in subfolders are never considered.
                        string[] files = Directory.GetFiles (projectModel.Location);
                        Logger.GetLog().Error($"List of all files in directory |{projectModel.Location}|:{Environment.NewLine}{String.Join (Environment.NewLine, files)}");

                        // ProjectPathUtility decides which of these files belong to the project.
                        // Only those are zipped.
                        IEnumerable<String> belongingFiles = ProjectPathUtility.GetFilesBelongToProject(files);
                        Logger.GetLog().Error($"List of all files belong to project |{projectModel.ProjectName}| at |{projectModel.Location}|:{Environment.NewLine}{String.Join (Environment.NewLine, belongingFiles)}");

                        foreach (string filePath in belongingFiles)
                        {
                            String fileName = Path.GetFileName(filePath); // in order to make the archive file (i.e. *.m2z) portable -> only need file name, do not need file path.
                            // Entries use the bare file name, so the archive holds a flat list
                            // with no folder structure.
                            archive.CreateEntryFromFile (filePath, fileName);
                        }

                        Logger.GetLog().Error(@$"Finish archiving project |{projectModel.ProjectName}| at |{projectModel.Location}|. Output archive/file (i.e. |{archiveFilePath}|) was created successfully.");
                    }
                }
            }
            catch (UnauthorizedAccessException ex)
            {
                Logger.GetLog().Error(String.Format("Cannot archive project to create |{0}| file due to missing required permission! Exception: {1}", archiveFilePath, ex));
                MessageBoxUtility.ShowError(Resources.CannotArchiveProjectDueToUnauthorizedAccess);
            }
            catch (ArgumentException ex)
            {
                Logger.GetLog().Error(String.Format("Cannot archive project to create |{0}| file because input file path is invalid! Exception: {1}", archiveFilePath, ex));
                MessageBoxUtility.ShowError(Resources.CannotArchiveProjectDueToInvalidPath);
            }
            catch (PathTooLongException ex)
            {
                Logger.GetLog().Error(String.Format("Cannot archive project to create |{0}| file because input file path is too long! Exception: {1}", archiveFilePath, ex));
                // Only this message includes the target path, inserted through the resource format
                // string.
                MessageBoxUtility.ShowError(string.Format(Resources.CannotArchiveProjectDueToInputPathTooLong, archiveFilePath));
            }
            catch (Exception ex)
            {
                Logger.GetLog().Error(String.Format("Cannot archive project to create |{0}| file due to internal error! Exception: {1}", archiveFilePath, ex));
                MessageBoxUtility.ShowError(Resources.CannotArchiveProjectDueToInternalError);
            }
        }

        public void Handle (CheckProjectEventMessage message)
        {
            // It runs with the default showMessageBox true, so a clean project also shows the OK
            // box.
            CheckProject ();
        }
        /// <summary>
        /// Add a new message to the project.
        /// Insert a new instance of MessageViewModel to MessageViewModels to trigger listenning events.
        /// </summary>
        public void Handle (AddMessageEventMessage message)
        {
            AddMessage ();
        }
        public void Handle (RemoveMessageEventMessage message)
        {
            // The removed view model comes from the event, and it also identifies which model to
            // drop.
            RemoveMessage (message.MessageVM);
        }

        public void Handle (SettingEventMessage message)
        {
            windowManager.ShowDialog (settingVM);
        }

        public void Handle (AboutEventMessage message)
        {
            // The about dialog receives the current manager just before it opens, so the value
            // reflects this project's manager at that moment.
            aboutVM.ProjectManagerVM = this.ProjectManagerVM;
            windowManager.ShowDialog (aboutVM);
        }

        /// <summary>
        /// Export a message that shoud be define by user.
        /// </summary>
        /// <param name="message"></param>
        public void Handle (ExportMessageEventMessage message)
        {
            OpenDialog openDialog = new OpenDialog (true);
            String outputDir = Location; //set default to current project location
            // The folder dialog is owned by OwnerWindow. Cancelling returns before any flag is set
            // or any check runs.
            if (openDialog.ShowDialog (OwnerWindow))
            {
                outputDir =openDialog.Path;
            }
            else  //user cancels export
            {
                return;
            }

            // The flag is set on the message before export, and it stays set even if ExportMessage
            // fails.
            message.MessageVM.ExportingMAPEM = true;
            if (ExportMessage (message.MessageVM, outputDir ))
            {
                // A success box appears only when ExportMessage returns true. Failures have
                // already shown their own error boxes.
                MessageBoxUtility.ShowInfo(String.Format(Resources.MessageSelectedMessageWasExported, outputDir));
            }
        }

        /// <summary>
        /// This function will reset the project
        /// </summary>
        public void Reset ()
        {
            // The model and the view model list are cleared together, so that they stay
            // index-aligned.
            projectModel.Reset ();
            MessageViewModels.Clear ();

            //get rid of last selected objects/topology
            PublishOnUIThread (new SelectObjectEventMessage (null));
            // The null payload tells subscribers the project content changed without naming a
            // single object.
            events.PublishOnUIThread (new UpdateProjectModelEventMessage (this, null));
        }

        /// <summary>
        /// Write the project file and message files
        /// </summary>
        public void Write ()
        {
            string infoMessage = "Saving project: " + ProjectFile;
            Logger.GetLog ().Info (infoMessage);
            events.PublishOnUIThread (new InfoEventMessage (DateTime.Now, InfoLevelEnum.INFO,
                    null, infoMessage, InfoTypeEnum.INFO));

            try
            {
                // Any exception from the model write is caught here. It shows an error box and
                // returns without the saved notice, but it is not rethrown, so callers such as
                // SaveProject go on.
                projectModel.Write ();
            }
            catch
            {
                // The resource format gets a blank-line break and the project file path as its two
                // arguments.
                MessageBoxUtility.ShowError (String.Format(Resources.NewOrSaveProjectError,
                    "\n\n", ProjectFile));
                return;
            }

            infoMessage = "Project is saved";
            Logger.GetLog ().Info (infoMessage);
            events.PublishOnUIThread (new InfoEventMessage (DateTime.Now, InfoLevelEnum.INFO,
                null, infoMessage, InfoTypeEnum.INFO));
        }

        /// <summary>
        /// This function will read the project file and all message files.
        /// </summary>
        /// <returns><c>false</c> when the project file could not be read.</returns>
        public bool Read ()
        {
            string infoMessage = "Loading project: " + ProjectFile;
            Logger.GetLog ().Info (infoMessage);
            events.PublishOnUIThread (new InfoEventMessage (DateTime.Now, InfoLevelEnum.INFO,
                    null, infoMessage, InfoTypeEnum.INFO));

            try
            {
                // On failure the status becomes INITIAL and nothing is notified, so the view keeps
                // its previous bindings.
                projectModel.ReadProjectFile (Location, ProjectFile);
            }
            catch (Exception e)
            {
                MessageBoxUtility.ShowError (e.Message);
                this.ProjectStatus = ProjectStatusEnum.INITIAL;//Fail to Load Project file
                return false;
            }

            // Change notifications are raised only after a successful read, so the views pick up
            // all loaded fields at once.
            this.NotifyOfPropertyChange (() => ProjectName);
            this.NotifyOfPropertyChange (() => Location);
            this.NotifyOfPropertyChange (() => ProjectFile);
            this.NotifyOfPropertyChange (() => Author);
            this.NotifyOfPropertyChange (() => City);
            this.NotifyOfPropertyChange (() => Region);
            this.NotifyOfPropertyChange (() => CountryCode);
            EditingEnabled = true;

            int i;
            // MessageModels[i] is paired with MessageFiles[i]. The model must fill both lists in
            // the same order and to the same length.
            for (i = 0; i < projectModel.MessageModels.Count; i++) //for each message
            {
                MessageViewModel messageViewModel = new MessageViewModel(projectModel.MessageModels[i], Location, projectModel.MessageFiles[i]);
                MessageViewModels.Add(messageViewModel);
                foreach(ITopology topology in projectModel.MessageModels[i].Topologies) // for each intersection file
                {
                    // Each topology view model links back to its message view model and is added
                    // in model order. ReloadTopology relies on that matching index.
                    TopologyViewModel topologyViewModel = new TopologyViewModel(messageViewModel, topology, Location);
                    messageViewModel.TopologyViewModels.Add(topologyViewModel);

                }
            }
            
            // realign all group id 
            foreach (var message in projectModel.MessageModels)
            {
                // The coordinates are realigned after the view models are built. The topology view
                // models share the same topology objects, so they see the moved nodes.
                RealignNodeCoordinates(message); // project model includes all node coordinates
            }
            

            events.PublishOnUIThread (new UpdateProjectModelEventMessage (this, null));
            // The status is set to SAVED before the save below runs.
            ProjectStatus = ProjectStatusEnum.SAVED; //Successfully Load the project
            infoMessage = "Project is loaded";
            Logger.GetLog ().Info (infoMessage);
            events.PublishOnUIThread (new InfoEventMessage (DateTime.Now, InfoLevelEnum.INFO,
                    null, infoMessage, InfoTypeEnum.INFO));

            //Trigger a Save project  
            Handle (new SaveProjectEventMessage ());
            return true;
        }
        /// <summary>
        /// This function will read the map file and trigger a new map load.
        /// </summary>
        public void ImportMessageFromFile (String msgPath)
        {
            string infoMessage = "Loading map file: " + msgPath;
            Logger.GetLog ().Info (infoMessage);
            events.PublishOnUIThread (new InfoEventMessage (DateTime.Now, InfoLevelEnum.INFO,
                    null, infoMessage, InfoTypeEnum.INFO));
            int lastIdx;
            try
            {
                // The model import is expected to append the new message at the end of
                // MessageModels. On failure the exception text is shown and nothing else changes.
                projectModel.ImportMessageFromFile (msgPath);
            }
            catch (Exception e)
            {
                MessageBoxUtility.ShowError (e.Message);
                return;
            }

            EditingEnabled = true;

            // With two messages already present, the import makes the count 3, so lastIdx is 2 and
            // the imported message is the one that gets wrapped.
            lastIdx = projectModel.MessageModels.Count - 1;
            AddMessage (projectModel.MessageModels[lastIdx]);

            events.PublishOnUIThread (new UpdateProjectModelEventMessage (this, null));
            // The status stays INITIAL after an import, unlike after Read, which sets SAVED.
            ProjectStatus = ProjectStatusEnum.INITIAL; //Successfully Load Map file
            infoMessage = "Map file is imported.";
            Logger.GetLog ().Info (infoMessage);
            events.PublishOnUIThread (new InfoEventMessage (DateTime.Now, InfoLevelEnum.INFO,
                    null, infoMessage, InfoTypeEnum.INFO));
        }

        /// <summary>
        /// This function will reload a topology file
        /// </summary>
        /// <param name="topologyFile"></param>
        public void ReloadTopology (string topologyFile)
        {
            // Topology view models store the full path, so the file name is joined to the project
            // location before comparing. For example, "t1.xml" in location "proj" becomes "proj"
            // plus separator plus "t1.xml".
            string indexPath = System.IO.Path.Combine (Location, topologyFile);
            Logger.GetLog ().Info ("Reloading topology file: " + indexPath);

            // The model replaces the topology read from that file. The loop below then gives the
            // new object to every view model still holding the old one.
            projectModel.ReloadTopology (indexPath);

            foreach (MessageViewModel messageVM in MessageViewModels)
            {
                var messageModel = messageVM.GetMessageModel ();
                BindableCollection<ITopology> topologies = messageModel.Topologies;
                // Topologies and TopologyViewModels are walked by the same index i, which relies
                // on their order being kept aligned when they are built.
                for (int i = 0; i < topologies.Count; i++)
                {
                    if (messageVM.TopologyViewModels[i].FilePath.Equals(indexPath))
                    {
                        messageVM.TopologyViewModels[i].SetTopology (topologies[i]);
                    }
                }
                
            }
        }

        /// <summary>
        /// Add a new message which will be created from scratch to the project.
        /// </summary>
        private void AddMessage ()
        {
            DateTime now = DateTime.Now;
            // The name is "Message_" followed by 15 digits: two-digit year, month, day, hour,
            // minute, second and milliseconds. Two messages added within the same millisecond
            // would therefore get the same name.
            string name = "Message_" + now.ToString ("yyMMddHHmmssfff");
            IMapMessageModel messageModel = ModelFactory.CreateMapMessageModel (name);
            // The model is registered before its view model is created, so both lists grow
            // together. A new message starts with no topologies.
            projectModel.MessageModels.Add (messageModel);

            // The message file path is derived from the project location and the message model,
            // not stored in the model.
            string filePath = ProjectPathUtility.CreateMessageFilePath (Location, messageModel);

            MessageViewModel messageVM = new MessageViewModel (messageModel, Location, filePath);
            MessageViewModels.Add (messageVM);
        }

        /// <summary>
        /// Add a message model with its topologies to the project
        /// </summary>
        private void AddMessage (IMapMessageModel messageModel)
        {
            string filePath = ProjectPathUtility.CreateMessageFilePath (Location, messageModel);
            MessageViewModel messageVM = new MessageViewModel (messageModel, Location, filePath);
            MessageViewModels.Add (messageVM);


            // Unlike the parameterless overload, this one wraps topologies that are already
            // present, as happens after an import.
            foreach(var topology in messageModel.Topologies)
            {
                TopologyViewModel topologyVM = new TopologyViewModel(messageVM, topology, Location);

                messageVM.TopologyViewModels.Add(topologyVM);
            }
            
        }

        /// <summary>
        /// Remove a message by MessageViewModel instance
        /// </summary>
        /// <param name="messageVM"></param>
        private void RemoveMessage (MessageViewModel messageVM)
        {
            // The model is removed through the view model's own reference, so both lists shrink by
            // the same entry.
            projectModel.MessageModels.Remove (messageVM.GetMessageModel());
            MessageViewModels.Remove (messageVM);
        }

        /// <summary>
        /// export message to the given output directory
        /// </summary>
        /// <param name="messageVM"></param>
        /// <param name="outputDir"></param>
        /// <param name="exportAsPolyline"></param>
        /// <returns></returns>
        public bool ExportMessage (MessageViewModel messageVM, String outputDir, bool exportAsPolyline = false)
        {
            String exportFolderPath = outputDir;
            // Combine gets one already joined string, so the result is just outputDir plus a
            // separator plus the message name. For example, "out" and "M1" give "out" plus
            // separator plus "M1".
            String fileName = Path.DirectorySeparatorChar + messageVM.Name;
            string exportPath = (System.IO.Path.Combine ($"{exportFolderPath}{fileName}"));
            if (!ProjectPathUtility.ValidatePathLength (exportPath))
            {
                // An over-long path fails before the check runs and before the info list is
                // cleared.
                MessageBoxUtility.ShowError (String.Format (Resources.MessageSelectedMessagesWereNotExported, messageVM.Name));
                return false;
            }

            events?.PublishOnUIThread (new ClearInfoEventMessage ());

            // The message is checked after the info list is cleared. Its issues are therefore the
            // only ones shown, and any issue at error or fatal level stops the export.
            if (!CheckMessage (messageVM))
            {
                MessageBoxUtility.ShowError (Resources.PlausibilityCheckNotOK);
                return false;
            }

            if (string.IsNullOrWhiteSpace (outputDir))
            {
                MessageBoxUtility.ShowError (Resources.PathEmptyException);
                return false;
            }

            // for SPAT polyline export, we cant have the RLS in lane for export

            // prepare for export connectsTo with group of 4 RLS event per lane
            var fullSequences = new Dictionary<GenericLaneRegional, GenericLaneRegionalSEQUENCE[]>();
            // Every lane with connections first gets, on each connection, the regional SEQUENCE
            // entry whose connectionID matches. A connection with no match keeps whatever value it
            // had.
            foreach (TopologyViewModel intersectionTopologyViewModel in messageVM.TopologyViewModels)
            {
                ITopology intersectionTopology = intersectionTopologyViewModel.Topology;
                // Intersections and road segments alike hold their lanes in LaneSet.
                foreach (var lane in intersectionTopology.LaneSet.BackArray)
                {
                    if (lane.connectsTo != null)
                    {
                        var connectionList = lane.connectsTo.Connection;
                        foreach (var connection in connectionList)
                        {
                            // FirstOrDefault takes the first match, so if several entries share a
                            // connectionID only the first one is linked.
                            var laneSEQUENCE = lane.regional.SEQUENCE.FirstOrDefault(element =>
                                element.regExtValue.Item.connectionID == connection.connectionID);
                            if (laneSEQUENCE != null)
                            {
                                connection.GenericLaneRegionalSEQUENCE = laneSEQUENCE;
                            }
                        }
                        // Keeps at most the first 4 regional SEQUENCE entries per lane, matching
                        // the group of 4 RLS events per lane named above, for the export only: the
                        // finally block puts the full list back.
                        fullSequences[lane.regional] = lane.regional.SEQUENCE;
                        lane.regional.SEQUENCE =
                            lane.regional.SEQUENCE.Take(4).ToArray();
                    }
                }
            }

            // For a non-polyline export the regional data of every lane is parked in
            // holderRegional and left out, so it is not exported. Polyline export keeps it.
            if (!exportAsPolyline)
            {
                foreach (TopologyViewModel intersectionTopologyViewModel in messageVM.TopologyViewModels)
                {
                    ITopology intersectionTopology = intersectionTopologyViewModel.Topology;
                    foreach (var lane in intersectionTopology.LaneSet.BackArray)
                    {
                        lane.holderRegional = lane.regional;
                        lane.regional = null;
                    }
                }
            }

            bool success = true;

            String infoMessage = "Exporting single message";
            Logger.GetLog ().Info (infoMessage);
            
            // Only the output folder and the project author are handed to the message export.
            ExportParameter exportParameter = new ExportParameter { OutputPath = outputDir, Author = Author };

            // ExportMessage
            try
            {
                // The lanes stay truncated and detached while this call runs, so the exporter only
                // sees the reduced data.
                messageVM.Export(exportParameter, exportAsPolyline);
                infoMessage = "Single message is exported successfully";
                Logger.GetLog().Info(infoMessage);
            }
            catch (Exception e)
            {
                // The null-conditional call means the error is logged only when a log accessor is
                // set. The error box and the false result happen either way.
                Logger.GetLog?.Invoke().Error(e.Message, e);
                MessageBoxUtility.ShowError(e.Message);
                success = false;
            }
            finally
            {
                // Cleanup: Move held back regional elements into working array
                if (!exportAsPolyline)
                {
                    foreach (TopologyViewModel intersectionTopologyViewModel in messageVM.TopologyViewModels)
                    {
                        ITopology intersectionTopology = intersectionTopologyViewModel.Topology;
                        foreach (var lane in intersectionTopology.LaneSet.BackArray)
                        {
                            lane.regional = lane.holderRegional;
                        }
                    }
                }
                foreach (var fullSequence in fullSequences)
                {
                    fullSequence.Key.SEQUENCE = fullSequence.Value;
                }
            }

            return success;
        }

        /// <summary>
        /// This function will check the project for any errors.
        /// It should also update the map rendering when checking is complete.
        /// </summary>
        /// <returns><c>true</c>, if project was checked, <c>false</c> otherwise.</returns>
        public bool CheckProject(bool showMessageBox = true) 
        {
            events?.PublishOnUIThread (new ClearInfoEventMessage ());

            // A null result is treated the same as an empty one, meaning the project passes.
            ICollection<PlausibilityIssue> csr = projectModelCheck.Check (ProjectModel, null);
            if (csr == null || csr.Count <= 0)
            {
                Logger.GetLog ().Info ("Plausibility check project |" + projectModel.ProjectName + "| at |" + projectModel.Location + "| successes.");
                events.PublishOnUIThread (new InfoEventMessage (DateTime.Now, InfoLevelEnum.INFO,
                        null, Resources.PlausibilityCheckOK, InfoTypeEnum.INFO));
                if (showMessageBox) MessageBoxUtility.ShowInfo (Resources.PlausibilityCheckOK);

                return true;
            }
            else
            {
                Logger.GetLog ().Info ("Plausibility check project |" + projectModel.ProjectName + "| at |" + projectModel.Location + "| failed, project model contains invalid data!");
                PostCheckResults (csr);
                // Every issue is posted before this scan, so the user sees all of them. The first
                // fatal issue shows the cannot-save box and returns false.
                foreach (PlausibilityIssue checkIssue in csr)
                {
                    if (checkIssue.IssueType is PlausibilityIssueType.FATAL)
                    {
                        MessageBoxUtility.ShowError (Common.Properties.Resources.Message_ProjectContainsFatalErrors_CannotSave);
                        return false;
                    }
                }
                MessageBoxUtility.ShowExclamation (Resources.PlausibilityCheckNotOK);
                // Errors and warnings without any fatal issue still return true, so a save or an
                // archive goes ahead after the warning box.
                return true;
            }
        }

        /// <summary>
        /// This function will check a message for any errors.
        /// </summary>
        /// <param name="messageVM"></param>
        /// <returns></returns>
        private bool CheckMessage (MessageViewModel messageVM)
        {
            // The project's ToString result is passed as the second argument of the message check.
            ICollection<PlausibilityIssue> msr = mapMessageModelCheck.Check (messageVM.GetMessageModel(), projectModel.ToString());
            bool result = true;
            if (msr != null && msr.Count > 0)
            {
                PostCheckResults (msr);

                foreach (PlausibilityIssue mcr in msr)
                {
                    // The scan stops at the first issue at error or fatal level. Warnings and info
                    // issues alone let the export go ahead.
                    if (mcr.IssueType == PlausibilityIssueType.FATAL || mcr.IssueType == PlausibilityIssueType.ERROR)
                    {
                        result = false;
                        break;
                    }
                }
            }
            return result;
        }

        private void PostCheckResults (ICollection<PlausibilityIssue> results)
        {
            foreach (PlausibilityIssue result in results)
            {
                // The log level covers only ERROR and WARNING. Every other type, FATAL included,
                // is logged at info, while the published event level comes from
                // IssueTypeToInfoLevel.
                if (result.IssueType == PlausibilityIssueType.ERROR) Logger.GetLog ().Error (result.Message);
                else if (result.IssueType == PlausibilityIssueType.WARNING) Logger.GetLog ().Warn (result.Message);
                else Logger.GetLog ().Info (result.Message);

                InfoLevelEnum level = IssueTypeToInfoLevel (result.IssueType);
                // Each issue keeps its own path and error type, so the info view can point to
                // where the problem is.
                events.PublishOnUIThread (new InfoEventMessage (DateTime.Now, level,
                        result.Path, result.Message, result.ErrorType));
            }
        }

        /// <summary>
        /// Maps each issue type to the info level of the same name. Any type not listed falls back
        /// to INFO.
        /// </summary>
        private InfoLevelEnum IssueTypeToInfoLevel (PlausibilityIssueType issueType)
        {
            switch (issueType)
            {
                case PlausibilityIssueType.FATAL:
                    return InfoLevelEnum.FATAL;
                case PlausibilityIssueType.ERROR:
                    return InfoLevelEnum.ERROR;
                case PlausibilityIssueType.WARNING:
                    return InfoLevelEnum.WARNING;
                default:
                    return InfoLevelEnum.INFO;
            }
        }

        public void RealignNodeCoordinates(IMapMessageModel messageModel)
        {
            // for group ID links with group id (such as median lines), need to match and realign all node coordinates
            foreach (var topology in messageModel.Topologies)
            {
                // each node
                foreach (GenericLane lane in topology.LaneSet.BackArray)
                {
                    // Each node is compared with every node of every other lane in the same
                    // topology. Nodes in the same lane and nodes in other topologies are never
                    // matched.
                    foreach (var nodeXY in (lane.nodeList.Item as NodeSetXY).NodeXY)
                    {
                        // check if contains group id (matched with other node id), if so, realign coordinates
                        foreach (GenericLane laneInner in topology.LaneSet.BackArray)
                        {
                            if (laneInner.Equals(lane))
                            {
                                continue;
                            }

                            foreach (var nodeXyIner in (laneInner.nodeList.Item as NodeSetXY).NodeXY)
                            {
                                // A GroupID of 0 means the node is not linked. If several nodes
                                // share a group, the last one scanned decides the coordinates. For
                                // example, a lane 0 node at (10,20) and a lane 1 node at (30,40),
                                // both in group 5, first make the lane 0 node (30,40); the lane 1
                                // node then copies (30,40) back, so both end at (30,40).
                                if (nodeXY.GroupID == nodeXyIner.GroupID && nodeXY.GroupID !=0)
                                {
                                    // update coordinates
                                    nodeXY.Coordinates = new(nodeXyIner.Coordinates.X, nodeXyIner.Coordinates.Y);
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}

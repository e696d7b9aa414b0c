/*
 * Runs the intersection editor window as a conductor that keeps all of its child panels active.
 * The imported child view models (toolbar, map, object browsers, properties, search and import
 * dialogs) are attached in their setters, and the TopologyVM setter hands each newly loaded or
 * imported topology view model to all of them. The topology file is opened when the view loads and
 * stays open so that saves can write to it; deactivation closes it and unsubscribes from the
 * aggregator. Keyboard shortcuts become aggregator messages, and several of them (save, import,
 * merge import, KML export, check, undo, redo) come back to this class's own Handle methods.
 */
using Caliburn.Micro;
using Common;
using Common.EventMessages;
using Common.Properties;
using Common.Utilities;
using Common.Version;
using Common.ViewModels;
using DevExpress.Xpf.Docking.Base;
using IntersectionEditor.Comparer;
using IntersectionEditor.ViewModels.Data;
using IntersectionEditor.Views;
using J2735;
using J2735.Checks;
using J2735.Utilities;
using log4net;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using IntersectionEditor.EventMessages;
using J2735.Import;
using GuiLabs.Undo;
using APIMapControl;
using Common.Ini;
using J2735.Models;
using DevExpress.Xpf.Accordion;
using IntersectionEditor.KmlUtils;

namespace IntersectionEditor.ViewModels
{
    /// <summary>
    /// Because of the NonShared policy, every request for this export creates a new editor, so each
    /// editor holds its own topology, file stream and undo history.
    /// </summary>
    [Export (typeof (IntersectionEditorViewModel ))]
    [PartCreationPolicy (CreationPolicy.NonShared )]
    public class IntersectionEditorViewModel : Conductor<Screen>.Collection.AllActive,
        IHandle<ObjectTypeSelectionEventMessage>,
        IHandle<SaveTopologyEventMessage>,
        IHandle<ImportEventMessage>,
        IHandle<ExportKmlEventMessage>,
        IHandle<CheckTopologyEventMessage>,
        IHandle <UndoMessage>, IHandle <RedoMessage>
        , IHandle<LoadingWMSMessage>
        , IHandle<MergeImportEventMessage>
    {
        #region constant/readonly private variables
        /// <summary>
        /// The {0} placeholder is filled with the entry assembly version in UpdateWindowTitle.
        /// </summary>
        private const string BASE_WINDOW_TITLE = "Map2X {0} - Intersection Editor";
        #endregion

        #region public variable
        /// <summary>
        /// This must be set before the view loads, because LoadTopologyFile opens it. A path ending
        /// in "rds.xml" is read as a road segment. The path also supplies the default KML export
        /// folder and is passed to every topology view model the factory creates.
        /// </summary>
        public string TopologyFullPath { get; set; }
        /// <summary>
        /// Switched between the normal and the WMS-loading header by Handle(LoadingWMSMessage).
        /// </summary>
        private string drawPanelHeader = Resources.DrawPanel;
        public string DrawPanelHeader
        {
            get
            {
                return drawPanelHeader;
            }
            set
            {
                drawPanelHeader = value;
                NotifyOfPropertyChange("DrawPanelHeader");
            }
        }

        public APIMapControl.MapType MapType { get; set; }
        #endregion
        #region private variable
        private string windowTitle;
        private bool isDrawPaneActive;
        /// <summary>
        /// Opened by LoadTopologyFile and kept open so that Handle(SaveTopologyEventMessage) can
        /// write to it. OnDeactivate closes it and sets it to null.
        /// </summary>
        private System.IO.FileStream topoFileStream;
        /// <summary>
        /// The one checker instance that DoPlausibilityCheck uses for every run.
        /// </summary>
        private readonly TopologyCheck topologyCheck;
        private AbstractTopologyViewModel topologyVM;
        /// <summary>
        /// The editor's single undo/redo history. The MapVM setter shares it with the map, Ctrl+Z
        /// and Ctrl+Y drive it, and both import handlers clear it before they install new topology
        /// data.
        /// </summary>
        private readonly ActionManager actionManager;
        private readonly IEventAggregator events;
        private readonly IWindowManager windowManager;

        private ToolBarViewModel toolBarVM;
        private MapViewModel mapVM;
        private InfoListViewModel infoListVM;
        private ConnectionMatrixViewModel connMatrixVM;

        private IObjectBrowserDataContext objectBrowserDC;
        private ApproachBrowserViewModel approachBrowserVM;
        private TopologyBrowserViewModel topologyBrowserVM;
        private RefPointBrowserViewModel refPointBrowserVM;
        private LaneBrowserViewModel laneBrowserVM;
        private ConnectionBrowserViewModel connBrowserVM;
        private LocationPlanBrowserViewModel locationPlanBrowserVM;
        private MapBrowserViewModel mapBrowserVM;

        private ObjectPropertiesViewModel objPropVM;

        private SearchPositionViewModel searchPositionVM;
        private ObjectTypeGroupListViewModel objectTypeGroupListVM;

        //imoprtVM
        private ImportGeoJsonViewModel importGeoJsonVM;

        /// <summary>
        /// Imported straight into the field, so it is not attached to this conductor the way the
        /// property-imported children are. Only the KML export handler uses it, as a dialog.
        /// </summary>
        [Import]
        private ExportKmlViewModel exportKmlVM;
        #endregion
        #region public property
        public string WindowTitle {
            get {
                return windowTitle;
            }
            set {
                windowTitle = value;
                NotifyOfPropertyChange("WindowTitle");
            }
        }

        /// <summary>
        /// The arrow-key handlers publish and mark the key as handled only while this is true.
        /// </summary>
        public bool IsDrawPaneActive {
            get {
                return isDrawPaneActive;
            }
            set {
                isDrawPaneActive = value;
                NotifyOfPropertyChange("IsDrawPaneActive");
            }
        }
        /// <summary>
        /// Fans one topology view model out to every panel that shows it. The old model is detached
        /// from TitleChanged handling first, so that changes to a replaced topology no longer
        /// rewrite the title. Because the setter writes into the browsers, the map, the matrix and
        /// the search panel, all of these imports must already be set before a topology is
        /// assigned. The new model receives the aggregator and a PropertyChanged handler that keeps
        /// the window title current.
        /// </summary>
        private AbstractTopologyViewModel TopologyVM {
            get {
                return topologyVM;
            }
            set {
                if (topologyVM != null) {
                    topologyVM.PropertyChanged -= TopologyVM_PropertyChanged;
                }
                topologyVM = value;
                ApproachBrowserVM.TopologyVM = topologyVM;
                TopologyBrowserVM.TopologyVM = topologyVM;
                RefPointBrowserVM.TopologyVM = topologyVM;
                LaneBrowserVM.TopologyVM = topologyVM;
                ConnBrowserVM.TopologyVM = topologyVM;
                LocationPlanBrowserVM.TopologyVM = topologyVM;
                mapVM.TopologyVM = topologyVM;
                connMatrixVM.TopologyVM = topologyVM;
                SearchPositionVM.SetMapType(topologyVM.MapType);
                if (topologyVM != null) {
                    topologyVM.EventAggregator = events;
                    topologyVM.PropertyChanged += TopologyVM_PropertyChanged;
                }
            }
        }

        /// <summary>
        /// The shortcut and mouse handlers publish through this property.
        /// </summary>
        public IEventAggregator EventAggregator {
            get {
                return events;
            }
        }

        /// <summary>
        /// Every imported child uses the same pattern. ConductWith ties its activation and
        /// deactivation to this editor, and EnsureItem adds it to Items, so the AllActive conductor
        /// keeps it active together with the editor.
        /// </summary>
        [Import]
        public ToolBarViewModel ToolBarVM {
            get {
                return toolBarVM;
            }
            set {
                toolBarVM = value;
                toolBarVM.ConductWith(this);
                EnsureItem(value);
            }
        }

        [Import]
        public MapViewModel MapVM {
            get {
                return mapVM;
            }
            set {
                mapVM = value;
                mapVM.ConductWith(this);
                EnsureItem(value);
                MapVM.SetActionManager(actionManager);
            }
        }

        [Import]
        public InfoListViewModel InfoListVM {
            get {
                return infoListVM;
            }
            set {
                infoListVM = value;
                infoListVM.ConductWith(this);
                EnsureItem(value);
            }
        }

        [Import]
        public ConnectionMatrixViewModel ConnMatrixVM {
            get {
                return connMatrixVM;
            }
            set {
                connMatrixVM = value;
                connMatrixVM.ConductWith(this);
                EnsureItem(value);
            }
        }

        /// <summary>
        /// Only one object browser is active at a time. The previous browser is switched inactive
        /// before the new one is stored. The new one is activated and its selection reset, so it
        /// starts without a stale selection. Setting null just deactivates the old browser.
        /// </summary>
        public IObjectBrowserDataContext ObjectBrowserDC {
            get {
                return objectBrowserDC;
            }
            private set {
                if (objectBrowserDC != null)
                    objectBrowserDC.Active = false;
                objectBrowserDC = value;
                NotifyOfPropertyChange("ObjectBrowserDC");
                if (objectBrowserDC != null) {
                    objectBrowserDC.Active = true;
                    objectBrowserDC.ResetSelectedItem();
                }

            }
        }

        [Import]
        public ApproachBrowserViewModel ApproachBrowserVM {
            get {
                return approachBrowserVM;
            }
            set {
                approachBrowserVM = value;
                approachBrowserVM.ConductWith(this);
                EnsureItem(value);
            }
        }

        [Import]
        public TopologyBrowserViewModel TopologyBrowserVM {
            get {
                return topologyBrowserVM;
            }
            set {
                topologyBrowserVM = value;
                topologyBrowserVM.ConductWith(this);
                EnsureItem(value);
            }
        }

        [Import]
        public RefPointBrowserViewModel RefPointBrowserVM {
            get {
                return refPointBrowserVM;
            }
            set {
                refPointBrowserVM = value;
                refPointBrowserVM.ConductWith(this);
                EnsureItem(value);
            }
        }

        [Import]
        public LaneBrowserViewModel LaneBrowserVM {
            get {
                return laneBrowserVM;
            }
            set {
                laneBrowserVM = value;
                laneBrowserVM.ConductWith(this);
                EnsureItem(value);
            }
        }

        [Import]
        public ConnectionBrowserViewModel ConnBrowserVM {
            get {
                return connBrowserVM;
            }
            set {
                connBrowserVM = value;
                connBrowserVM.ConductWith(this);
                EnsureItem(value);
            }
        }

        [Import]
        public LocationPlanBrowserViewModel LocationPlanBrowserVM {
            get {
                return locationPlanBrowserVM;
            }
            set {
                locationPlanBrowserVM = value;
                locationPlanBrowserVM.ConductWith(this);
                EnsureItem(value);
            }
        }

        [Import]
        public MapBrowserViewModel MapBrowserVM {
            get {
                return mapBrowserVM;
            }
            set {
                mapBrowserVM = value;
                mapBrowserVM.ConductWith(this);
                EnsureItem(value);
            }
        }

        [Import]
        public ObjectPropertiesViewModel ObjPropVM {
            get {
                return objPropVM;
            }
            set {
                objPropVM = value;
                objPropVM.ConductWith(this);
                EnsureItem(value);
            }
        }

        [Import]
        public SearchPositionViewModel SearchPositionVM {
            get {
                return searchPositionVM;
            }
            set {
                searchPositionVM = value;
                searchPositionVM.ConductWith(this);
                EnsureItem(value);
            }
        }

        [Import]
        public ObjectTypeGroupListViewModel ObjectTypeGroupListVM {
            get {
                return objectTypeGroupListVM;
            }
            set {
                objectTypeGroupListVM = value;
                objectTypeGroupListVM.ConductWith(this);
                EnsureItem(value);
            }
        }

        /// <summary>
        /// The navigation panel's lat/lon/street box.
        /// </summary>
        [Import]
        public LocationNavigationViewModel LocationNavigationVM { get; set; }

        [Import]
        public ImportGeoJsonViewModel ImportGeoJsonVM {
            get {
                return importGeoJsonVM;
            }
            set {
                importGeoJsonVM = value;
                importGeoJsonVM.ConductWith(this);
                EnsureItem(value);
            }
        }
        #endregion

        /// <summary>
        /// Subscribing here routes every message type in the IHandle list to this instance. A null
        /// aggregator is tolerated by the null-conditional calls, although the shortcut handlers
        /// use EventAggregator directly.
        /// </summary>
        [ImportingConstructor]
        public IntersectionEditorViewModel(IWindowManager windowManager, IEventAggregator events) {
            this.events = events;
            events?.Subscribe(this);
            topologyCheck = new TopologyCheck();
            this.windowManager = windowManager;
            
            // The editor's manager replaces the drawing's own one (MapViewModel.Init), so it
            // gets the aggregator that the drawing's manager had.
            actionManager = new ActionManager { EventAggregator = events };
            
            // No topology is set yet at this point, so the first title holds only the version and
            // registration parts.
            UpdateWindowTitle();
        }

        /// <summary>
        /// The editor closes at once if no topology is loaded or the topology is unmodified. "No"
        /// closes without saving, and "Cancel" keeps the editor open. "Yes" saves through the
        /// aggregator and then checks again silently. If a fatal issue remains, the answer is
        /// turned into Cancel. For example, a modified topology with one FATAL issue plus "Yes"
        /// leads to the save handler refusing to write and the check returning FATAL, so the window
        /// stays open.
        /// </summary>
        public override void CanClose(System.Action<bool> callback) {
            bool result = true;
            if (TopologyVM != null && TopologyVM.Modified) {
                MessageBoxResult msgBoxResult = MessageBoxUtility.ShowConfirmYesNoCancel(Resources.AskToSave);
                if (msgBoxResult == MessageBoxResult.Yes) {
                    SaveObjects();
                    // Lower PlausibilityIssueType values are more serious (see
                    // DoPlausibilityCheck), so "<= FATAL" means at least one fatal issue.
                    if (DoPlausibilityCheck(false, true) <= PlausibilityIssueType.FATAL) {
                        msgBoxResult = MessageBoxResult.Cancel;
                    }
                }
                result = msgBoxResult != MessageBoxResult.Cancel;
            }
            callback(result);
        }

        /// <summary>
        /// This runs on every deactivation, whatever the close flag is. Once the stream is closed,
        /// the save handler has nothing to write to. The close message carries this instance, so
        /// listeners can tell which editor went away.
        /// </summary>
        protected override void OnDeactivate(bool close) {
            base.OnDeactivate(close);
            if (topoFileStream != null) {
                topoFileStream.Close();
                topoFileStream = null;
            }
            events?.Unsubscribe(this);
            IntersectionEditorCloseEventMessage closeMsg = new IntersectionEditorCloseEventMessage() { IntersectionEditorVM = this };
            events?.PublishOnUIThread(closeMsg);
        }

        /// <summary>
        /// Publishing, instead of writing directly, sends the save through
        /// Handle(SaveTopologyEventMessage), the same path that Ctrl+S uses.
        /// </summary>
        protected void SaveObjects() {
            events?.PublishOnUIThread(new SaveTopologyEventMessage());
        }

        public void TextEditValidate() {

        }

        /// <summary>
        /// Runs a non-silent check, so issues are listed and reported before deciding. A fatal
        /// issue blocks the write and shows an error. Otherwise the data model is serialized into
        /// the stream held open since loading, and the modified state is cleared. When the check
        /// finds no issues at all, no success box appears, because showMessageOnSuccess is false.
        /// </summary>
        public void Handle(SaveTopologyEventMessage message) {
            if (DoPlausibilityCheck(false, false) <= PlausibilityIssueType.FATAL) {
                MessageBoxUtility.ShowError(Resources.PlausibilityCheckFatal);
            }
            else {
                Logger.GetLog().Info("Saving topology file: " + TopologyFullPath);
                ProjectIOUtility.WriteXml(TopologyVM.DataModel as ITopology, topoFileStream);
                TopologyVM.ClearModified();
            }
            
        }

        public void Handle(ObjectTypeSelectionEventMessage message) {
            // Clearing the map selection first keeps figures of the previous object type from
            // staying selected once another browser takes over.
            MapVM?.Drawing?.Figures?.ClearSelection();
            // Object types without a case here leave the current browser in place.
            switch (message.ObjectType) {
                case ObjectType.Approach:
                    ObjectBrowserDC = ApproachBrowserVM;
                    break;
                case ObjectType.Intersection:
                    ObjectBrowserDC = TopologyBrowserVM;
                    break;
                case ObjectType.ReferencePoint:
                    ObjectBrowserDC = RefPointBrowserVM;
                    break;
                case ObjectType.Lane:
                    ObjectBrowserDC = LaneBrowserVM;
                    break;
                case ObjectType.Connection:
                    ObjectBrowserDC = ConnBrowserVM;
                    break;
                case ObjectType.LocationPlan:
                    ObjectBrowserDC = LocationPlanBrowserVM;
                    break;
                case ObjectType.Map:
                    ObjectBrowserDC = MapBrowserVM;
                    break;
            }

            // The navigation box is shown only while the Map object type is selected and is hidden
            // for every other type.
            if(message.ObjectType == ObjectType.Map) {
                NavVisibility = Visibility.Visible;
            }
            else {
                NavVisibility = Visibility.Hidden;
            }
        }

        public void Handle(UndoMessage message) {
            // Undo and Redo act on the editor-wide history that the map also records into.
            actionManager.Undo();
        }

        public void Handle(RedoMessage message) {
            actionManager.Redo();
        }

        /// <summary>
        /// The loading header appears only while WMS loading is reported and the selected tile
        /// source is the Web Map Service. For example, Loading = true with another tile source
        /// still shows the plain header.
        /// </summary>
        public void Handle(LoadingWMSMessage message) {
            if (message.Loading) {
                DrawPanelHeader = Resources.DrawPanelLoadingWMS;
            }
            else {
                DrawPanelHeader = Resources.DrawPanel;
            }

            if (SearchPositionVM.SelectedMapTile != APIMapControl.MapType.WebMapService) {
                DrawPanelHeader = Resources.DrawPanel;
            }
        }

        /// <summary>
        /// Starts hidden and becomes visible only when the Map object type is selected.
        /// </summary>
        private Visibility navVisibility = Visibility.Hidden;
        public Visibility NavVisibility {
            get {
                return navVisibility;
            }
            set {
                navVisibility = value;
                NotifyOfPropertyChange("NavVisibility");
            }
        }

        /// <summary>
        /// Replaces the open topology with geometry imported from GeoJSON. Leaving the dialog
        /// without OK, an importer exception or a null result all leave the current topology
        /// untouched. An exception also shows an error box and is logged.
        /// </summary>
        public void Handle(ImportEventMessage message) {
            importGeoJsonVM.IsMergeImportGeoJSONMode = false;
            windowManager.ShowDialog(importGeoJsonVM);
            if (importGeoJsonVM.State != DialogState.OK)
                return;

            Logger.GetLog().Info("Importing GeoJson file: " + importGeoJsonVM.FilePath);
            GeoJsonImporter importer = new GeoJsonImporter();
            IntersectionGeometry data = null;
            try {
                data = importer.ImportIntersection(importGeoJsonVM.FilePath, importGeoJsonVM.IsReverseIngressNodeOrder);
            } catch(Exception e) {
                MessageBoxUtility.ShowError(Resources.GeoJsonFileInvalid, Resources.Error);
                Logger.GetLog().Error($"Exception occured while importing GeoJson file {importGeoJsonVM.FilePath}, Exception: {e}");
                return;
            }
            if (data == null) {
                Logger.GetLog().Error("Invalid GeoJson data");
                return;
            }

            AbstractTopology currentTopology;
            currentTopology = TopologyVM.DataModel as AbstractTopology;


            // The identity and defaults of the open topology carry over (reference region and id,
            // name, revision, lane width, speed limits), so the imported geometry takes the place
            // of the current topology under the same identity.
            data.ReferenceId.Region = currentTopology.ReferenceId.Region;
            data.ReferenceId.Id = currentTopology.ReferenceId.Id;
            data.Name = currentTopology.Name;
            data.Revision = currentTopology.Revision;
            data.LaneWidth = currentTopology.LaneWidth;
            data.SpeedLimits = currentTopology.SpeedLimits;
            // The chained assignment gives both topologies the map type currently chosen in the
            // map control.
            currentTopology.MapType = data.MapType = mapVM.GetMapType();


            // If the open topology is a road segment, the imported intersection geometry is
            // converted, so the editor keeps its topology kind.
            AbstractTopology tempTopology = data;
            if (currentTopology is RoadSegment) {
                tempTopology = J2735.J2735Factory.ConvertToRoadSegment(data);
            }
            

            // The history is cleared because the view model is about to be rebuilt around
            // different data, so no undo step spans the replacement.
            actionManager.Clear();
            J2735.J2735Factory.ReinitializeTopology(tempTopology);
            // The country code and the location plan are not part of the GeoJSON data either
            // (set after the reinitialization, which gives a converted road segment its regional
            // extension).
            tempTopology.CountryCode = currentTopology.CountryCode;
            tempTopology.LocationPlan = currentTopology.LocationPlan;
            currentTopology = tempTopology;
            // Assigning through the property rewires every panel to the new model. Marking it
            // modified makes the title show the modified marker and makes CanClose ask before
            // closing.
            TopologyVM = TopologyObjectViewModelFactory.CreateTopologyViewModel(currentTopology, TopologyFullPath);
            TopologyVM.MarkModified();
            Logger.GetLog().Info("Importing completes");
            // The reference point is published first and the map is then told to go to it, so the
            // view centers on the imported data.
            PublishSyncGeoEventMessage();
            PublishGoToRefPointEventMessage();
        }

        /// <summary>
        /// Merges imported GeoJSON into the open topology instead of replacing it. Unlike the plain
        /// import, an importer exception here only shows the error box without logging. The user
        /// first sees the comparison report and must confirm. Cancelling returns before the map
        /// re-centering at the end, while any exception inside the try block is logged, shown, and
        /// still followed by re-centering.
        /// </summary>
        public void Handle(MergeImportEventMessage message) {
            importGeoJsonVM.IsMergeImportGeoJSONMode = true;
            windowManager.ShowDialog(importGeoJsonVM);
            if (importGeoJsonVM.State != DialogState.OK)
                return;

            Logger.GetLog().Info("Merge importing GeoJson file: " + importGeoJsonVM.FilePath);
            GeoJsonImporter importer = new GeoJsonImporter();
            IntersectionGeometry data;
            try {
                data = importer.ImportIntersection(importGeoJsonVM.FilePath, importGeoJsonVM.IsReverseIngressNodeOrder);
            }
            catch {
                MessageBoxUtility.ShowError(Resources.GeoJsonFileInvalid, Resources.Error);
                return;
            }
            if (data == null) {
                Logger.GetLog().Error("Invalid GeoJson data");
                return;
            }


            AbstractTopology currentTopology;
            currentTopology = TopologyVM.DataModel as AbstractTopology;
                        
            // The comparers keep static state, so it is reset before each comparison, and the lane
            // comparer is given the current topology's lane array.
            TopologyComparer.ResetData();
            try {
                string tplgyCompareResultText = TopologyComparer.CompareTopologyAndGenerateText(data, currentTopology);
                LaneComparer.currentTopologyLaneArray = currentTopology.LaneSet.BackArray;
                // A non-empty report loses its first two characters before the confirmation text
                // is appended, so "xyABC" becomes "ABC".
                if(tplgyCompareResultText != string.Empty) {
                    tplgyCompareResultText = tplgyCompareResultText.Substring(2, tplgyCompareResultText.Length - 2);
                }
                tplgyCompareResultText += Resources.MergeImportGeoJSONConfirmationMessage;

                MessageBoxResult mbr = MessageBoxUtility.ShowConfirmOkCancel(tplgyCompareResultText);
                if (mbr != MessageBoxResult.OK) {
                    return;
                }

                // A reference point comes from the import only when the open topology has none. An
                // existing one is kept.
                if (currentTopology.RefPoint == null) {
                    currentTopology.RefPoint = data.RefPoint;
                }
                currentTopology.MapType = data.MapType = mapVM.GetMapType();

                AbstractTopology tempTopology = data;
                if (currentTopology is RoadSegment) {
                    tempTopology = J2735.J2735Factory.ConvertToRoadSegment(data);
                }
            
                actionManager.Clear();
                J2735.J2735Factory.ReinitializeTopology(tempTopology);
                // The changes are applied into currentTopology itself, so the open model object
                // stays in place. A new view model is still built over it so that every panel
                // reflects the merged data.
                TopologyComparer.CompareTopologyAndApplyChange(data, currentTopology);
                TopologyVM = TopologyObjectViewModelFactory.CreateTopologyViewModel(currentTopology, TopologyFullPath);
                TopologyVM.MarkModified();
                Logger.GetLog().Info("Merge importing completes");
            }
            catch(Exception e) {
                Logger.GetLog().Info("Merge import fails  ", e);
                MessageBoxUtility.ShowError(e.Message);
            }
            PublishSyncGeoEventMessage();
            PublishGoToRefPointEventMessage();
        }

        /// <summary>
        /// Nothing is exported without a loaded topology. The dialog is prefilled with the topology
        /// name and a default folder, and the user's final choices are used for the export. The
        /// exporter's return value is the written file path, and a blank result is reported as a
        /// failure.
        /// </summary>
        public void Handle(ExportKmlEventMessage message) {
            if (TopologyVM == null) {
                MessageBoxUtility.ShowInfo(Resources.ThereIsNothingToExport, Resources.IntersectionEditorName);
                return;
            }

            string folder;

            // The default folder is the topology file's directory. Without a path, it is a fixed
            // subfolder of USERPROFILE, or of C:\ if that variable is unset.
            if (TopologyFullPath != null) {
                folder = new System.IO.FileInfo(TopologyFullPath).Directory.FullName;
            }
            else {
                var userFolder = System.Environment.GetEnvironmentVariable("USERPROFILE");
                folder = (userFolder ?? @"C:\") + @"\Map2X";
            }
            string firstFileName = TopologyVM.Name;
            
            exportKmlVM.SetInitialFileNameAndFolder(firstFileName, folder);

            windowManager.ShowDialog(exportKmlVM);

            if (exportKmlVM.State != DialogState.OK)
                return;

            
            firstFileName = exportKmlVM.FileName;
            folder = exportKmlVM.Folder;

            ITopology topology = TopologyVM.DataModel as ITopology;
            string filePathToOpen = KmlExporter.ExportTopologyToKmlFile(topology, firstFileName, folder, false);

            if (string.IsNullOrWhiteSpace(filePathToOpen)) {
                MessageBoxUtility.ShowError(Resources.ErrorCannotExportKml, Resources.IntersectionEditorName);
            }
            else {
                MessageBoxUtility.ShowInfo(Resources.TopologyWasExportedTo + " " + filePathToOpen, Resources.IntersectionEditorName);
            }
        }

        /// <summary>
        /// The explicit check asks for a success message, so a topology with no issues still gets a
        /// confirmation.
        /// </summary>
        public void Handle(CheckTopologyEventMessage message) {
            DoPlausibilityCheck(true);
        }

        /// <summary>
        /// The file is loaded only once the view exists. A failed load has already closed the
        /// editor and left TopologyVM null, so the remaining setup is skipped.
        /// </summary>
        protected override void OnViewLoaded(object view) {
            base.OnViewLoaded(view);
            LoadTopologyFile();
            if (TopologyVM == null)
                return;
            // Preselects the first entry of the first object type group, then runs a check whose
            // results fill the info list.
            objectTypeGroupListVM.ObjectTypeGroupList[0].ObjectTypeVMList[0].SelectObjectType();
            DoPlausibilityCheck(true);
        }

        /// <summary>
        /// Any property change on the topology view model rebuilds the title, so the name, the ids
        /// and the modified marker follow the topology.
        /// </summary>
        private void TopologyVM_PropertyChanged(object sender, PropertyChangedEventArgs e) {
            UpdateWindowTitle();
        }

        /// <summary>
        /// The title is built from three parts: a version, a registration tag and an optional
        /// topology part. For example, facility "North" with topology "Main", RegionId 5 and Id 12,
        /// modified, gives "&lt;version title&gt; [North] - Main (5:12) *". An empty facility shows
        /// the unregistered text in brackets instead.
        /// </summary>
        private void UpdateWindowTitle() {
            string editorVersion = string.Format(BASE_WINDOW_TITLE, AssemblyVersion.GetEntryAssemblyVersion3());
            string editorFacility = Common.Ini.LicenseManager.GetFacility();
            string registrationStr = string.IsNullOrEmpty(editorFacility) ? $"[{Resources.UNREGISTERED}]" : $"[{editorFacility}]";
            var tplgyName = TopologyVM != null ? $" - {TopologyVM.Name} ({TopologyVM.RegionId}:{TopologyVM.Id}){(TopologyVM.Modified ? " *" : null)}" : null;

            WindowTitle = $"{editorVersion} {registrationStr}{tplgyName}";
        }


        /// <summary>
        /// Opens the topology file and keeps its stream for later saves. The file ending decides
        /// whether it is read as a road segment or as intersection geometry. Any failure to open or
        /// read logs the error, shows it, closes the editor and returns before TopologyVM is set.
        /// </summary>
        private void LoadTopologyFile() {
            Logger.GetLog().Info("Loading topology file: " + TopologyFullPath);

            ITopology data = null;
            try {
                topoFileStream = ProjectIOUtility.OpenFileStream(TopologyFullPath);
                Type type = TopologyFullPath.EndsWith("rds.xml") ? typeof(J2735.RoadSegment) : typeof(J2735.IntersectionGeometry);
                data = ProjectIOUtility.ReadTopologyFile(topoFileStream, type);
            }
            catch(Exception e) {
                var errorMessage = "Cannot open " + TopologyFullPath + "!";
                Logger.GetLog().Error(errorMessage + "\nException: " + e.Message);
                MessageBoxUtility.ShowError(errorMessage);
                TryClose();
                return;
            }

            J2735.J2735Factory.ReinitializeTopology(data as AbstractTopology);
            TopologyVM = TopologyObjectViewModelFactory.CreateTopologyViewModel(data as AbstractTopology, TopologyFullPath);
            Logger.GetLog().Info("Loading completes");

            // Cleared after the view model is built, so a freshly loaded topology counts as
            // unmodified and carries no marker in the title.
            TopologyVM.ClearModified();

            PublishSyncGeoEventMessage();
            PublishGoToRefPointEventMessage();
        }

        /// <summary>
        /// Clears the info list and publishes one info message per issue. It returns the most
        /// serious issue type found, which is Passed when there are no issues. Message boxes follow
        /// these rules: issues with any non-Passed entry show the not-OK box, and issues that are
        /// all Passed show the OK box. No issues at all show the OK box only when
        /// showMessageOnSuccess is set, and silent suppresses every box. For example, issues
        /// WARNING and ERROR return ERROR, which is not fatal, so saving goes ahead.
        /// </summary>
        private PlausibilityIssueType DoPlausibilityCheck(bool showMessageOnSuccess, bool silent = false) {
            events?.PublishOnUIThread(new ClearInfoEventMessage());
            ICollection<PlausibilityIssue> issueList = topologyCheck.Check(TopologyVM.DataModel as ITopology, string.Empty);
            var mostSeriousType = PlausibilityIssueType.Passed;
            bool isPassed = true;
            if (issueList != null && issueList.Any()) {
                foreach (PlausibilityIssue issue in issueList) {
                    events?.PublishOnUIThread(new InfoEventMessage(DateTime.Now, IssueTypeToInfoLevel(issue.IssueType), issue.Path, issue.Message, issue.ErrorType));
                    if (issue.IssueType != PlausibilityIssueType.Passed) {
                        isPassed = false;
                    }
                    if (mostSeriousType > issue.IssueType)
                        mostSeriousType = issue.IssueType;
                }
                if (!isPassed) {
                    if (!silent) MessageBoxUtility.ShowExclamation(Resources.PlausibilityCheckNotOK);
                }
                else {
                    if (!silent) MessageBoxUtility.ShowInfo(Resources.PlausibilityCheckOK);
                }
            }
            else {
                if (showMessageOnSuccess) {
                    if (!silent) MessageBoxUtility.ShowInfo(Resources.PlausibilityCheckOK);
                }
            }
            return mostSeriousType;
        }

        /// <summary>
        /// Skipped when there is no topology or reference point, since the message needs the
        /// reference point's latitude and longitude.
        /// </summary>
        private void PublishSyncGeoEventMessage() {
            if (TopologyVM == null || TopologyVM.RefPointVM == null)
                return;

            SyncGeocoordinatesEventMessage message = new SyncGeocoordinatesEventMessage(TopologyVM.RefPointVM.Latitude,
                TopologyVM.RefPointVM.Longitude);
            EventAggregator.PublishOnUIThread(message);
        }

        /// <summary>
        /// Published even without a topology, unlike the sync message above.
        /// </summary>
        private void PublishGoToRefPointEventMessage() {
            GoToRefPointEventMessage message = new GoToRefPointEventMessage();
            EventAggregator.PublishOnUIThread(message);
        }

        /// <summary>
        /// Passed issues are listed as INFO, and any type not named here is listed as FATAL.
        /// </summary>
        private InfoLevelEnum IssueTypeToInfoLevel(PlausibilityIssueType issueType) {
            switch (issueType) {
                case PlausibilityIssueType.INFO:
                case PlausibilityIssueType.Passed:
                    return InfoLevelEnum.INFO;
                case PlausibilityIssueType.WARNING:
                    return InfoLevelEnum.WARNING;
                case PlausibilityIssueType.ERROR:
                    return InfoLevelEnum.ERROR;
                case PlausibilityIssueType.FATAL:
                    return InfoLevelEnum.FATAL;
                default:
                    return InfoLevelEnum.FATAL;
            }
        }

        /// <summary>
        /// Pressing publishes the message with true and releasing publishes it with false, so
        /// listeners can tell press from release of the right button.
        /// </summary>
        public void MouseRightButtonDown_SwitchToPanZoom(object sender, MouseButtonEventArgs e) {
            EventAggregator.PublishOnUIThread(new RightMouseEventMessage(sender, e, true));
        }

        public void MouseRightButtonUp_ResetBehavior(object sender, MouseButtonEventArgs e) {
            EventAggregator.PublishOnUIThread(new RightMouseEventMessage(sender, e, false));
        }

        /// <summary>
        /// Hides every dock hint the docking manager would show while a panel is dragged.
        /// </summary>
        public void DockMananger_ShowingDockHints(ShowingDockHintsEventArgs e) {
            e.HideAll();
        }
        
        public void SpacePressed() {
            // Space is forwarded whatever pane is active. The arrow keys below are forwarded only
            // for the draw pane.
            EventAggregator.PublishOnUIThread(new HotkeyEventMessage(Key.Space));
        }

        public void KeyUpPressed(KeyEventArgs e) {
            if (IsDrawPaneActive) {
                EventAggregator.PublishOnUIThread(new HotkeyEventMessage(Key.Up));
                // Marking the key as handled stops other elements from also reacting to it.
                e.Handled = true;
            }
        }

        public void KeyDownPressed(KeyEventArgs e) {
            if (IsDrawPaneActive) {
                EventAggregator.PublishOnUIThread(new HotkeyEventMessage(Key.Down));
                e.Handled = true;
            }
        }

        public void KeyRightPressed(KeyEventArgs e) {
            if (IsDrawPaneActive) {
                EventAggregator.PublishOnUIThread(new HotkeyEventMessage(Key.Right));
                e.Handled = true;
            }
        }
        
        public void KeyLeftPressed(KeyEventArgs e) {
            if (IsDrawPaneActive) {
                EventAggregator.PublishOnUIThread(new HotkeyEventMessage(Key.Left));
                e.Handled = true;
            }
        }

        /// <summary>
        /// The type check is exact, so focus on a TextBox keeps key-downs local, while focus on any
        /// other element, including a type derived from TextBox, forwards them.
        /// </summary>
        public void ForwardKeyDownEvent(KeyEventArgs e) {
            if (Keyboard.FocusedElement.GetType() != typeof(System.Windows.Controls.TextBox))
                EventAggregator.PublishOnUIThread(new KeyDownEventMessage(e));
        }

        public void ControlMinusPressed() {
            EventAggregator.PublishOnUIThread(new HotkeyEventMessage(Key.OemMinus));
        }

        public void ControlPlusPressed() {
            EventAggregator.PublishOnUIThread(new HotkeyEventMessage(Key.OemPlus));
        }

        public void ControlHPressed() {
            EventAggregator.PublishOnUIThread(new HotkeyEventMessage(Key.H));
        }

        /// <summary>
        /// Ctrl+S through Ctrl+Y publish the same messages that this editor handles itself, so they
        /// run the save, import, merge, export, check and undo/redo handlers above. Ctrl+R
        /// publishes the go-to-reference-point message.
        /// </summary>
        public void ControlSPressed() {
            EventAggregator.PublishOnUIThread(new SaveTopologyEventMessage());
        }

        public void ControlIPressed() {
            EventAggregator.PublishOnUIThread(new ImportEventMessage());
        }

        public void ControlMPressed() {
            EventAggregator.PublishOnUIThread(new MergeImportEventMessage());
        }

        public void ControlEPressed() {
            EventAggregator.PublishOnUIThread(new ExportKmlEventMessage());
        }

        public void ControlPPressed() {
            EventAggregator.PublishOnUIThread(new CheckTopologyEventMessage());
        }

        public void ControlRPressed() {
            EventAggregator.PublishOnUIThread(new GoToRefPointEventMessage());
        }
        
        public void ControlZPressed() {
            EventAggregator.PublishOnUIThread(new UndoMessage());
        }

        public void ControlYPressed() {
            EventAggregator.PublishOnUIThread(new RedoMessage());
        }

        public void ControlQPressed() {
            // Switches the map to the ruler drawing behavior.
            EventAggregator.PublishOnUIThread(new BehaviorChangeEventMessage(BehaviorType.RulerDrawer));
        }


        /// <summary>
        /// Ctrl+1 to Ctrl+5 pick entries 0 to 4 of the first object type group, and Ctrl+6 and
        /// Ctrl+7 pick entries 0 and 1 of the second. Each one publishes the selection and marks
        /// the entry as selected, so the list shows the same choice. The groups must hold at least
        /// that many entries.
        /// </summary>
        public void ControlD1Pressed() {
            EventAggregator.PublishOnUIThread(new ObjectTypeSelectionEventMessage(ObjectTypeGroupListVM.ObjectTypeGroupList[0].ObjectTypeVMList[0]));
            ObjectTypeGroupListVM.ObjectTypeGroupList[0].ObjectTypeVMList[0].IsSelected = true;
        }
        public void ControlD2Pressed() {
            EventAggregator.PublishOnUIThread(new ObjectTypeSelectionEventMessage(ObjectTypeGroupListVM.ObjectTypeGroupList[0].ObjectTypeVMList[1]));
            ObjectTypeGroupListVM.ObjectTypeGroupList[0].ObjectTypeVMList[1].IsSelected = true;
        }
        public void ControlD3Pressed() {
            EventAggregator.PublishOnUIThread(new ObjectTypeSelectionEventMessage(ObjectTypeGroupListVM.ObjectTypeGroupList[0].ObjectTypeVMList[2]));
            ObjectTypeGroupListVM.ObjectTypeGroupList[0].ObjectTypeVMList[2].IsSelected = true;
        }
        public void ControlD4Pressed() {
            EventAggregator.PublishOnUIThread(new ObjectTypeSelectionEventMessage(ObjectTypeGroupListVM.ObjectTypeGroupList[0].ObjectTypeVMList[3]));
            ObjectTypeGroupListVM.ObjectTypeGroupList[0].ObjectTypeVMList[3].IsSelected = true;
        }
        public void ControlD5Pressed() {
            EventAggregator.PublishOnUIThread(new ObjectTypeSelectionEventMessage(ObjectTypeGroupListVM.ObjectTypeGroupList[0].ObjectTypeVMList[4]));
            ObjectTypeGroupListVM.ObjectTypeGroupList[0].ObjectTypeVMList[4].IsSelected = true;
        }
        public void ControlD6Pressed() {
            EventAggregator.PublishOnUIThread(new ObjectTypeSelectionEventMessage(ObjectTypeGroupListVM.ObjectTypeGroupList[1].ObjectTypeVMList[0]));
            ObjectTypeGroupListVM.ObjectTypeGroupList[1].ObjectTypeVMList[0].IsSelected = true;
        }

        public void ControlD7Pressed() {
            EventAggregator.PublishOnUIThread(new ObjectTypeSelectionEventMessage(ObjectTypeGroupListVM.ObjectTypeGroupList[1].ObjectTypeVMList[1]));
            ObjectTypeGroupListVM.ObjectTypeGroupList[1].ObjectTypeVMList[1].IsSelected = true;
        }
    }
}

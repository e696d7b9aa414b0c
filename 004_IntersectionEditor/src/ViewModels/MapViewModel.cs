/*
 * Keeps a canvas drawing of an intersection topology lined up with a geographic map control while
 * the user pans, zooms and switches map sources. Messages from the event aggregator drive the
 * class. Behavior-change messages choose which MEF-imported behavior or drawer gets mouse input.
 * Pan and zoom messages move the map and the drawing together, and map-selection messages swap the
 * tile or image source. The shared state is the drawing's coordinate system: its UnitLength is
 * recomputed from the map's ground resolution, and it is moved to the screen position of the
 * stored reference-point location. OnViewReady must run first, because it calls Init (which
 * creates Drawing) and publishes the PanZoom behavior that sets currentMsg, which the hotkey and
 * right-mouse handlers read.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Common.Config;
using Common.EventMessages;
using Common.Utilities;
using Caliburn.Micro;
using Common;
using Common.ViewModels;
using GuiLabs.Undo;
using IntersectionEditor.EventMessages;
using IntersectionEditor.Graphic;
using IntersectionEditor.Graphic.Behaviors;
using IntersectionEditor.Graphic.Behaviors.Drawers;
using IntersectionEditor.Graphic.Figures;
using IntersectionEditor.ViewModels.Data;
using IntersectionEditor.Views;
using J2735.Models;
using MapControl;
using DynamicGeometry;
using UIStyle;
using System.Windows.Input;
using APIMapControl;
using IntersectionEditor.Wmts;
using IntersectionEditor.Wms;

namespace IntersectionEditor.ViewModels
{
    /// <summary>
    /// Defines the <see cref="MapViewModel" /> 
    /// </summary>
    [Export(typeof(MapViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class MapViewModel : BaseViewModel,
        IHandle<SyncGeocoordinatesEventMessage>,
        IHandle<ObjectsDisplayEventMessage>,
        IHandle<PanEventMessage>,
        IHandle<ZoomEventMessage>,
        IHandle<LocationEventMessage>,
        IHandle<KeyDownEventMessage>,
        IHandle<ObjectTypeSelectionEventMessage>,
        IHandle<BehaviorChangeEventMessage>,
        IHandle<SelectedMapEventMessage>,
        IHandle<GoToRefPointEventMessage>,
        IHandle<ZoomToolbarEventMessage>,
        IHandle<AddDefaultRefPointEventMessage>,
        IHandle<HotkeyEventMessage>,
        IHandle<HideLaneIDEventMessage>,
        IHandle<HideLaneIDReverseEventMessage>,
        IHandle<RightMouseEventMessage>,
        IHandle<RequestLatLongMessage>,
        IHandle<SwitchToPanZoomBehaviorEventMessage>,
        IHandle<DynamicBehaviorChangeEventMessage>
    {
        /// <summary>
        /// Passed together with BaseViewModel.TLAS to the ConfigConstants lookups for the
        /// OpenStreetMap server address and the map API key.
        /// </summary>
        public static readonly byte[] SSAP = { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };

        /// <summary>
        /// This gets map control .
        /// </summary>
        /// <returns> The <see cref="APIMapControl.MapControl"/>. </returns>
        public APIMapControl.MapControl GetMapControl()
        {
            // Null until Init has run, which happens from OnViewReady.
            return mapControl;
        }

        #region Class Variables

        /// <summary>
        /// Set in Init; every pan, zoom and map-source handler below dereferences it, so those
        /// handlers rely on Init having run first.
        /// </summary>
        private APIMapControl.MapControl mapControl;
        /// <summary>
        /// Pixels moved per arrow-key press in Handle(HotkeyEventMessage); the sign is flipped per
        /// direction, so Up pans by (0, +10) and Down by (0, -10).
        /// </summary>
        private const int PANOFFSET = 10;

        /// <summary>
        /// Zoom level used for the first centering in Init and OnViewReady, for the initial
        /// UnitLength calculation, and as the target zoom in Handle(GoToRefPointEventMessage).
        /// </summary>
        private const int InitZoomLevel = 19;
        /// <summary>
        /// Holds whatever SetActionManager received; Init installs it on the new Drawing, and it
        /// may still be null if SetActionManager has not been called yet.
        /// </summary>
        private ActionManager actionManager;

        /// <summary>
        /// Graphic for the current topology, rebuilt whenever TopologyVM is assigned; the Select
        /// methods pass it to the behaviors they activate.
        /// </summary>
        private TopologyGraphic topologyGraphic;

        /// <summary>
        /// MEF fills these behaviors and drawers before Init runs; each Select method below assigns
        /// one of them to Drawing.Behavior, so only one receives mouse input at a time.
        /// </summary>
        [Import ]
        private ApproachBehavior approachBehavior;

        [Import]
        private ApproachDrawer approachDrawer;

        [Import]
        private RefPointBehavior refPointBehavior;

        [Import]
        private MoveOnlyRefPointBehavior moveOnlyRefPointBehavior;

        [Import ]
        private ConnectionBehavior connectionBehavior;

        [Import]
        private PanZoomBehavior panZoomBehavior;

        [Import]
        private RefPointDrawer refPointDrawer;

        [Import]
        private LaneDrawer laneDrawer;

        [Import]
        private NodeBehavior nodeBehavior;

        [Import]
        private ConnectionDrawer connectionDrawer;
        [Import]
        private PartialIntersectionConnectionDrawer partialIntersectionConnectionDrawer;

        [Import]
        private LocationPlanBehavior locationPlanBehavior;

        [Import]
        private LocationPlanLongLatBehavior locationPlanLongLatBehavior;

        [Import]
        private RulerDrawer rulerDrawer;

        [Import]
        private IntersectionBehavior intersectionBehavior;

        /// <summary>
        /// The last BehaviorChangeEventMessage handled. Space uses its NextBehavior, the
        /// right-mouse handler republishes it to restore the mode, and it stays null until the
        /// first behavior change arrives.
        /// </summary>
        private BehaviorChangeEventMessage currentMsg;
        /// <summary>
        /// Written by Handle(ObjectTypeSelectionEventMessage) with the behavior that matches the
        /// selected object type.
        /// </summary>
        private BehaviorType defaultSelectionBehavior;

        /// <summary>
        /// Geographic position of the reference point. It is null until a
        /// SyncGeocoordinatesEventMessage arrives, and while it is null SyncRefPointLocation only
        /// updates UnitLength and GoToRefPoint does nothing.
        /// </summary>
        private Location refPointLocation;

        /// <summary>
        /// The readonly and gets default <see cref="Location"/> 
        /// </summary>
        private readonly Location initialGeoLocation = new Location(48.092083, 11.652278);

        /// <summary>
        /// Defines the isFirstTimeLoadingMap 
        /// </summary>
        private bool isFirstTimeLoadingMap = true;

        /// <summary>
        /// The gets the map drawing
        /// </summary>
        /// <value> The <see cref="Map2xDrawing"/> <see cref="Drawing"/></value>
        public Map2xDrawing Drawing { get; private set; }
        #endregion

        #region Property = TopologyVM = Abstract topology.

        /// <summary>
        /// Backing field for TopologyVM; the setter also rebuilds topologyGraphic.
        /// </summary>
        private AbstractTopologyViewModel topoVM;

        public AbstractTopologyViewModel TopologyVM
        {
            get { return topoVM; }
            set
            {
                // The field is stored before the old graphic is removed. The old graphic is still
                // read below to carry over its lane-ID visibility.
                topoVM = value;
                // Takes the previous topology's figures off the drawing before a replacement is
                // built, so figures from two topologies are never shown together.
                if (topologyGraphic != null)
                    topologyGraphic.RemoveFromDrawing();

                if (topoVM != null)
                {
                    // Carries the hidden/shown state of lane IDs from the old graphic to the new
                    // one. With no previous graphic, lane IDs start visible.
                    bool isLaneIDHidden = false;
                    if (topologyGraphic != null)
                        isLaneIDHidden = topologyGraphic.IsLaneIDHidden;
                    // The factory receives Drawing, which Init creates, plus the folder of the
                    // topology file taken from TopologyFullPath.
                    this.topologyGraphic = TopologyGraphicFactory.CreateTopologyGraphic(Drawing, topoVM, Path.GetDirectoryName(topoVM.TopologyFullPath));
                    topologyGraphic.IsLaneIDHidden = isLaneIDHidden; 
                    topologyGraphic.EventAggregator = events;
                    refPointDrawer.ParentGraphic = topologyGraphic;
                    // Lane-ID labels are TextFigures, so their visibility is reapplied to match
                    // the carried-over flag after the new graphic has added them.
                    Drawing.Figures.OfType<TextFigure>().ToList().ForEach(x => x.SetVisible(!isLaneIDHidden));
                } else
                {
                    // When the topology is cleared, the reference-point drawer loses its parent,
                    // so it has nothing to attach new reference points to.
                    refPointDrawer.ParentGraphic = null;
                }
            }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Caliburn's event aggregator is handed to BaseViewModel, which exposes it as events and
        /// uses it to subscribe the IHandle implementations above.
        /// </summary>
        [ImportingConstructor]
        public MapViewModel(IEventAggregator events )
            :base( events )
        {
        }

        #endregion

        #region Methods

        /// <summary>
        /// The Init.
        /// </summary>
        /// <param name="canvas">The canvas<see cref="Canvas"/>.</param>
        /// <param name="mapControl">The mapControl<see cref="APIMapControl.MapControl"/>.</param>
        public void Init(Canvas canvas, APIMapControl.MapControl mapControl)
        {
            // Both arguments come from MapView in OnViewReady; a null canvas or map control fails
            // here instead of later inside the drawing.
            Check.NotNull(canvas);
            Check.NotNull(mapControl);

            // The fallback behavior of the new drawing; MEF has filled the imports by now.
            Behavior.Default = panZoomBehavior;

            // A new drawing is created on each call, bound to the canvas, the map control and the
            // event aggregator.
            Drawing = new Map2xDrawing(canvas, mapControl, events);

            Drawing.ClearStatus();
            // The drawing's own action manager is emptied and then replaced by the shared one from
            // SetActionManager, so undo history is kept in the shared manager.
            Drawing.ActionManager.Clear();
            Drawing.ActionManager = actionManager;

            this.mapControl = mapControl;
            // Both map events end in SyncRefPointLocation, so the drawing re-aligns after the map
            // finishes a centering animation or changes size.
            this.mapControl.CenterAnimationRenderCompleted += CenterAnimationCompleted;
            this.mapControl.SizeChangedRender += MapControl_SizeChangedRender;

            this.mapControl.SetMapType(MapType.OpenStreetMap);// Set OpenStreetMap
            this.mapControl.SetWebProjection();

            // Ground resolution at the initial location's latitude and zoom 19. UnitLength is its
            // reciprocal, so a resolution of 0.25 gives UnitLength 4.
            double resolutionPerMeter =
                MapControl.MapConverter.GroundResolution(initialGeoLocation.Latitude, MapViewModel.InitZoomLevel, mapControl);
            Drawing.CoordinateSystem.UnitLength = 1.0 / resolutionPerMeter;

            // Caps how far the map control lets the user zoom in.
            this.mapControl.MaxZoomLevel = 22;

            this.mapControl.CenterMap(this.initialGeoLocation, MapViewModel.InitZoomLevel);
        }


        /// <summary>
        /// The SetActionManager.
        /// </summary>
        /// <param name="actionManager">The actionManager<see cref="ActionManager"/>.</param>
        public void SetActionManager(ActionManager actionManager)
        {
            // Works before or after Init: before, Init picks up the stored manager, and after, it
            // is pushed straight into the existing Drawing.
            this.actionManager = actionManager;
            if (Drawing != null)
                this.Drawing.ActionManager = actionManager;
        }

        private void MapControl_SizeChangedRender(object sender, System.EventArgs e)
        {
            // A resized viewport shifts where the reference point sits on screen, so the drawing
            // is re-aligned.
            SyncRefPointLocation();
        }
        #endregion

        #region Behavior Specification

        /// <summary>
        /// The SelectApproachBehavior.
        /// </summary>
        private void SelectApproachBehavior()
        {
            // Each Select method first gives its behavior the current topology graphic, then makes
            // it the drawing's active behavior and sets the cursor to match. A null cursor
            // override restores the normal cursor.
            approachBehavior.IntersectionGraphic = topologyGraphic;
            Drawing.Behavior = approachBehavior;
            Mouse.OverrideCursor = null;
        }

        /// <summary>
        /// The SelectApproachDrawer.
        /// </summary>
        private void SelectApproachDrawer()
        {
            approachDrawer.ParentGraphic = topologyGraphic;
            Drawing.Behavior = approachDrawer;
            // Drawer modes show the add-item cursor, and selection modes clear the override.
            Mouse.OverrideCursor = UIStyle.Cursors.AddItemCursor;
        }

        /// <summary>
        /// The SelectRefPointBehavior.
        /// </summary>
        private void SelectRefPointBehavior()
        {
            refPointBehavior.IntersectionGraphic = topologyGraphic;
            Drawing.Behavior = refPointBehavior;
            Mouse.OverrideCursor = null;
        }

        /// <summary>
        /// The SelectMoveOnlyRefPointBehavior.
        /// </summary>
        private void SelectMoveOnlyRefPointBehavior()
        {
            // This assigns topologyGraphic to refPointBehavior, while the behavior activated is
            // moveOnlyRefPointBehavior.
            refPointBehavior.IntersectionGraphic = topologyGraphic;
            Drawing.Behavior = moveOnlyRefPointBehavior;
            Mouse.OverrideCursor = null;
        }

        /// <summary>
        /// The SelectPanBehavior.
        /// </summary>
        private void SelectPanBehavior()
        {
            Drawing.Behavior = panZoomBehavior;
            // Pan mode shows the hand cursor for as long as it is active.
            Mouse.OverrideCursor = System.Windows.Input.Cursors.Hand;
        }

        /// <summary>
        /// The SelectRefPointDrawer.
        /// </summary>
        private void SelectRefPointDrawer()
        {
            Drawing.Behavior = refPointDrawer;
            Mouse.OverrideCursor = UIStyle.Cursors.AddItemCursor;
        }

        /// <summary>
        /// The SelectLaneDrawer.
        /// </summary>
        /// <param name="bDrawIgrLane">The bDrawIgrLane<see cref="bool"/>.</param>
        /// <param name="bDrawEgrLane">The bDrawEgrLane<see cref="bool"/>.</param>
        private void SelectLaneDrawer(bool bDrawIgrLane, bool bDrawEgrLane)
        {
            // The two flags choose which lane kind the drawer creates. The callers pass (true,
            // false) for ingress and (false, true) for egress.
            laneDrawer.DrawIgrLane = bDrawIgrLane;
            laneDrawer.DrawEgrLane = bDrawEgrLane;
            laneDrawer.ParentGraphic = topologyGraphic;
            Drawing.Behavior = laneDrawer;
            Mouse.OverrideCursor = UIStyle.Cursors.AddItemCursor;
        }

        /// <summary>
        /// The SelectNodeBehavior.
        /// </summary>
        private void SelectNodeBehavior()
        {
            nodeBehavior.IntersectionGraphic = topologyGraphic;
            Drawing.Behavior = nodeBehavior;
            Mouse.OverrideCursor = null;
        }

        /// <summary>
        /// The SelectConnectionDrawer.
        /// </summary>
        private void SelectConnectionDrawer()
        {
            Drawing.Behavior = connectionDrawer;
            Mouse.OverrideCursor = UIStyle.Cursors.AddItemCursor;
        }

        /// <summary>
        /// The SelectPartialIntersectionConnectionDrawer.
        /// </summary>
        private void SelectPartialIntersectionConnectionDrawer()
        {
            Drawing.Behavior = partialIntersectionConnectionDrawer;
            Mouse.OverrideCursor = UIStyle.Cursors.AddItemCursor;
        }

        /// <summary>
        /// The SelectConnectionBehavior.
        /// </summary>
        private void SelectConnectionBehavior()
        {
            connectionBehavior.IntersectionGraphic = topologyGraphic;
            Drawing.Behavior = connectionBehavior;
            Mouse.OverrideCursor = null;
        }

        /// <summary>
        /// The SelectLocationPlanBehavior.
        /// </summary>
        private void SelectLocationPlanBehavior()
        {
            locationPlanBehavior.IntersectionGraphic = topologyGraphic;
            Drawing.Behavior = locationPlanBehavior;
            Mouse.OverrideCursor = null;
        }

        /// <summary>
        /// The SelectLocationPlanLongLatBehavior.
        /// </summary>
        private void SelectLocationPlanLongLatBehavior()
        {
            locationPlanLongLatBehavior.IntersectionGraphic = topologyGraphic;
            Drawing.Behavior = locationPlanLongLatBehavior;
            Mouse.OverrideCursor = null;
        }

        /// <summary>
        /// The SelectRulerDrawer.
        /// </summary>
        private void SelectRulerDrawer()
        {
            Drawing.Behavior = rulerDrawer;
            Mouse.OverrideCursor = null;
        }

        /// <summary>
        /// The SelectIntersectionBehavior.
        /// </summary>
        private void SelectIntersectionBehavior()
        {
            Drawing.Behavior = intersectionBehavior;
            Mouse.OverrideCursor = null;
        }
        #endregion

        #region Event Handlers

        /// <summary>
        /// The Handle.
        /// </summary>
        /// <param name="message">The message<see cref="HotkeyEventMessage"/>.</param>
        public void Handle(HotkeyEventMessage message)
        {
            // Ignored when the message is null.
            if (message == null)
                return;

            switch (message.InputKey)
            {
                case Key.Space:
                    // Space re-publishes a behavior change for currentMsg.NextBehavior, so this
                    // relies on a behavior change having been handled first, as OnViewReady
                    // arranges.
                    this.PublishOnUIThread(new BehaviorChangeEventMessage(currentMsg.NextBehavior));
                    break;
                case Key.Up:
                    // Each arrow key pans the map by PANOFFSET pixels and then re-aligns the
                    // drawing to the moved reference point.
                    mapControl.MovePanning(new Point(0, PANOFFSET));
                    SyncRefPointLocation();
                    break;
                case Key.Down:
                    mapControl.MovePanning(new Point(0, -PANOFFSET));
                    SyncRefPointLocation();
                    break;
                case Key.Left:
                    mapControl.MovePanning(new Point(PANOFFSET, 0));
                    SyncRefPointLocation();
                    break;
                case Key.Right:
                    mapControl.MovePanning(new Point(-PANOFFSET, 0));
                    SyncRefPointLocation();
                    break;
                case Key.OemPlus:
                    // The drawing zooms in about the canvas center first. The map then zooms about
                    // the same point to the reciprocal of the new UnitLength, so map and drawing
                    // keep the same scale.
                    Point oldPoint = Drawing.CoordinateSystem.CanvasCenter;
                    Drawing.CoordinateSystem.ZoomIn(oldPoint);
                    mapControl.ZoomPosition(oldPoint, 1.0 / Drawing.CoordinateSystem.UnitLength);
                    break;
                case Key.OemMinus:
                    // Mirrors the zoom-in case, with the drawing again leading and the map
                    // following.
                    Point oldPoint1 = Drawing.CoordinateSystem.CanvasCenter;
                    Drawing.CoordinateSystem.ZoomOut(oldPoint1);
                    mapControl.ZoomPosition(oldPoint1, 1.0 / Drawing.CoordinateSystem.UnitLength);
                    break;
                // PageUp, PageDown, End, Home and any other key are accepted but change nothing.
                case Key.PageUp:
                    break;
                case Key.PageDown:
                    break;
                case Key.End:
                    break;
                case Key.Home:
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// The Handle.
        /// </summary>
        /// <param name="message">The message<see cref="HideLaneIDEventMessage"/>.</param>
        public void Handle(HideLaneIDEventMessage message)
        {
            // With no lane figures there is nothing to hide, so the reverse message is published
            // to reset the checkbox.
            if (Drawing.Figures.OfType<LaneFigure>().ToList().Count == 0)
            {
               // resetting checkbox
               this.PublishOnUIThread(new HideLaneIDReverseEventMessage());
            }
            else
            {
                // If any lane figure is currently invisible, the request is refused and the
                // checkbox is reset the same way. Lane IDs are toggled only when every lane is
                // visible.
                foreach (LaneFigure lane in Drawing.Figures.OfType<LaneFigure>().ToList())
                {
                    if (!lane.Visible)
                    {
                        this.PublishOnUIThread(new HideLaneIDReverseEventMessage());
                        return;
                    }
                }
                // Lane-ID labels are TextFigures. The flag is also stored on the topology graphic
                // and the lane drawer, so labels that are rebuilt or newly drawn follow the same
                // setting.
                Drawing.Figures.OfType<TextFigure>().ToList().ForEach(x => x.SetVisible(!message.IsLaneIDHidden));
                topologyGraphic.IsLaneIDHidden = message.IsLaneIDHidden;
                laneDrawer.isLaneIDHidden = message.IsLaneIDHidden;
            }
        }

        /// <summary>
        /// The Handle.
        /// </summary>
        /// <param name="message">The message<see cref="HideLaneIDReverseEventMessage"/>.</param>
        public void Handle(HideLaneIDReverseEventMessage message)
        {
            // Lane IDs count as shown again on both the graphic and the lane drawer, matching the
            // reset checkbox.
            topologyGraphic.IsLaneIDHidden = false;
            laneDrawer.isLaneIDHidden = false;
        }

        /// <summary>
        /// The Handle.
        /// </summary>
        /// <param name="message">The message<see cref="RightMouseEventMessage"/>.</param>
        public void Handle(RightMouseEventMessage message)
        {
            // Nothing happens in pan mode, since right-drag would only switch to the mode that is
            // already active.
            if (message == null || currentMsg.Behavior == BehaviorType.PanZoom)
                return;

            // Pressing the right button panning is temporary: it switches to pan and passes the
            // same mouse-down on, so the drag starts immediately.
            if (message.mousePressed)
            {
                // Not do anything if the current objecttype is associated to
                // a completely different Drawing.Behavior (e.g. EditApproach, DrawIngress etc.)
                if (   currentMsg.Behavior == BehaviorType.IngressLaneDrawer
                    || currentMsg.Behavior == BehaviorType.EgressLaneDrawer
                    || currentMsg.Behavior == BehaviorType.RulerDrawer)
                        return;

                // Pass on to the PanZoomBehavior to manage it 
                Mouse.OverrideCursor = System.Windows.Input.Cursors.Hand;
                // currentMsg is left untouched here, so it still names the mode to return to.
                SelectPanBehavior();
                panZoomBehavior.MouseDown(message.sender, message.e);
            }
            else 
            {
                // On release, republishing currentMsg sends it back through
                // Handle(BehaviorChangeEventMessage), which reselects the mode that was active
                // before the right-button drag.
                Mouse.OverrideCursor = null;

                // Switching back to the current behavior of the corresponding behavior.
                this.PublishOnUIThread(this.currentMsg);
            }
        }

        /// <summary>
        /// The Handle.
        /// </summary>
        /// <param name="message">The message<see cref="AddDefaultRefPointEventMessage"/>.</param>
        public void Handle(AddDefaultRefPointEventMessage message)
        {
            // The new reference point is placed at the map's target center, which is the spot the
            // map is heading to or resting on.
            Position3DViewModel newRefpointVM = TopologyObjectViewModelFactory.CreatePosition3DViewModel(
                mapControl.TargetCenter.Latitude, 
                mapControl.TargetCenter.Longitude);
            RefPointGraphic refpointGraphic = TopologyGraphicFactory.CreateRefPointGraphic(Drawing, newRefpointVM);
            // If move-only mode is active, the new point's toolbar flag is set to match it.
            if (Drawing.Behavior == moveOnlyRefPointBehavior)
                newRefpointVM.ToolbarMoveOnlyRefPoint = true;

            // The point is added through the action mechanism, which records the addition with the
            // installed ActionManager.
            this.topologyGraphic.AddChildByAction(refpointGraphic, -1);
        }

        /// <summary>
        /// The Handle.
        /// </summary>
        /// <param name="message">The message<see cref="GoToRefPointEventMessage"/>.</param>
        public void Handle(GoToRefPointEventMessage message)
        {
            // Without a known reference point (none synced yet) there is nowhere to go.
            if (refPointLocation == null)
                return;
            mapControl.TargetCenter = refPointLocation;
            // Under the GeoApiProjection used for EPSG:25832 WMS maps, the zoom level is converted
            // with ToZoomLevelWms for the target center. Other projections use InitZoomLevel
            // directly.
            if (mapControl.MapProjection is MapControl.Projection.GeoApiProjection)
            {//fix for WMS
               var zoomLevelWms = MapConverter.ToZoomLevelWms(mapControl.TargetCenter, InitZoomLevel);
                mapControl.TargetZoomLevel = zoomLevelWms;
            }      
            else
            {
                mapControl.TargetZoomLevel = InitZoomLevel;
            }
        }

        /// <summary>
        /// The Handle.
        /// </summary>
        /// <param name="message">The message<see cref="ZoomToolbarEventMessage"/>.</param>
        public void Handle(ZoomToolbarEventMessage message)
        {
            Point curPoint = Drawing.CoordinateSystem.CanvasCenter;
            switch (message.Type)
            {
                case ZoomType.ZoomIn:
                    Drawing.CoordinateSystem.ZoomIn(curPoint);
                    break;
                case ZoomType.ZoomOut:
                    Drawing.CoordinateSystem.ZoomOut(curPoint);
                    break;
                default:
                    break;
            }
            mapControl.ZoomPosition(curPoint, 1.0/Drawing.CoordinateSystem.UnitLength);
        }

        /// <summary>
        /// The Handle.
        /// </summary>
        /// <param name="message">The message<see cref="SyncGeocoordinatesEventMessage"/>.</param>
        public void Handle(SyncGeocoordinatesEventMessage message)
        {
            // Validates and stores the coordinates, re-aligns the drawing, then recenters the map
            // on them.
            SyncRefPointLocation(message.Latitude, message.Longitude);
        }

        /// <summary>
        /// The Handle.
        /// </summary>
        /// <param name="message">The message<see cref="ObjectsDisplayEventMessage"/>.</param>
        public void Handle(ObjectsDisplayEventMessage message)
        {
            // Only the Map object type is handled here: it shows or hides the map control. Other
            // object types in the message are ignored.
            if (message.ObjectTypes == null)
                return;

            if (message.ObjectTypes.Contains(ObjectType.Map))
            {
                mapControl.SetVisible(message.IsVisible);
            }

        }

        /// <summary>
        /// The Handle.
        /// </summary>
        /// <param name="message">The message<see cref="PanEventMessage"/>.</param>
        public void Handle(PanEventMessage message)
        {
            // The drawing is re-aligned after the map moves, so figures stay on the same ground
            // positions.
            mapControl.MovePanning(message.Offset);
            SyncRefPointLocation();
        }

        /// <summary>
        /// The Handle.
        /// </summary>
        /// <param name="message">The message<see cref="ZoomEventMessage"/>.</param>
        public void Handle(ZoomEventMessage message)
        {
            // In this direction the map leads: it zooms first and reports the meters per unit it
            // ended on, and the drawing is zoomed to the reciprocal so both share one scale.
            double metersPerUnit = mapControl.ZoomPosition(message.CurPoint, message.MetersPerPixel);

            Drawing.CoordinateSystem.Zoom(message.CurPoint, 1.0 / metersPerUnit);
        }

        /// <summary>
        /// The Handle.
        /// </summary>
        /// <param name="message">The message<see cref="SelectedMapEventMessage"/>.</param>
        public void Handle(SelectedMapEventMessage message)
        {
            // A failure while switching sources is logged, not thrown, and the map stays on
            // whatever state the setter reached.
            try 
            {
                switch (message.MapSelected)
                {
                    case MapType.OpenStreetMap:
                        SetOpenStreetMap();
                        break;
                    case MapType.GoogleStaticImageMap:
                        SetGoogleMap();
                        break;
                    case MapType.WebMapTileService:
                        SetWebMapTileService();
                        break;
                    case MapType.WebMapService:
                        SetWebMapService();
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                Logger.GetLog().Error(ex.Message, ex);
            }
            // The zero-offset pan runs Handle(PanEventMessage), whose SyncRefPointLocation
            // recomputes UnitLength and re-aligns the drawing for the new source. It is published
            // whether or not the switch succeeded.
            this.PublishOnUIThread(new PanEventMessage(new Point(0, 0)));
        }

        /// <summary>
        /// The Handle.
        /// </summary>
        /// <param name="message">The message<see cref="LocationEventMessage"/>.</param>
        public void Handle(LocationEventMessage message)
        {
            // A street-only message carries no location; nothing here resolves streets.
            if (message.Location == null)
                return;
            // Centering triggers CenterAnimationRenderCompleted when the animation ends, and that
            // handler re-aligns the drawing.
            mapControl.CenterMap(new MapControl.Location(
                message.Location.Latitude, message.Location.Longitude));
        }

        /// <summary>
        /// The Handle.
        /// </summary>
        /// <param name="message">The message<see cref="KeyDownEventMessage"/>.</param>
        public void Handle(KeyDownEventMessage message)
        {
            // Key presses go to whichever behavior is active; with none, nothing happens.
            Drawing.Behavior?.KeyDown(this, message.KeyEvent);
        }

        /// <summary>
        /// The Handle.
        /// </summary>
        /// <param name="message">The message<see cref="ObjectTypeSelectionEventMessage"/>.</param>
        public void Handle(ObjectTypeSelectionEventMessage message)
        {
            // Each object type turns into a behavior-change message for the matching selection
            // behavior. That behavior is also recorded in defaultSelectionBehavior. Unlisted
            // object types are ignored.
            switch (message.ObjectType)
            {
                case ObjectType.Approach:
                    this.PublishOnUIThread(new BehaviorChangeEventMessage(BehaviorType.ApproachBehavior));
                    defaultSelectionBehavior = BehaviorType.ApproachBehavior;
                    break;
                case ObjectType.ReferencePoint:
                    this.PublishOnUIThread(new BehaviorChangeEventMessage(BehaviorType.RefPointBehavior));
                    defaultSelectionBehavior = BehaviorType.RefPointBehavior;
                    break;
                case ObjectType.Connection:
                    this.PublishOnUIThread(new BehaviorChangeEventMessage(BehaviorType.ConnectionBehavior));
                    defaultSelectionBehavior = BehaviorType.ConnectionBehavior;
                    break;
                case ObjectType.Node:
                    this.PublishOnUIThread(new BehaviorChangeEventMessage(BehaviorType.NodeBehavior));
                    defaultSelectionBehavior = BehaviorType.NodeBehavior;
                    break;
                case ObjectType.LocationPlan:
                    this.PublishOnUIThread(new BehaviorChangeEventMessage(BehaviorType.LocationPlanManipulator));
                    defaultSelectionBehavior = BehaviorType.LocationPlanManipulator;
                    break;
                case ObjectType.Intersection:
                    this.PublishOnUIThread(new BehaviorChangeEventMessage(BehaviorType.IntersectionBehavior));
                    defaultSelectionBehavior = BehaviorType.IntersectionBehavior;
                    break;
                case ObjectType.Map:
                    this.PublishOnUIThread(new BehaviorChangeEventMessage(BehaviorType.PanZoom));
                    defaultSelectionBehavior = BehaviorType.PanZoom;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// The Handle.
        /// </summary>
        /// <param name="message">The message<see cref="DynamicBehaviorChangeEventMessage"/>.</param>
        public void Handle(DynamicBehaviorChangeEventMessage message)
        {
            // Ignored when the message is null.
            if (message == null)
                return;

            switch (message.Behavior)
            {
                // Each case announces the matching object type, activates the behavior directly
                // and forwards the mouse-down that triggered the change, so the same click starts
                // working in the new mode.
                case BehaviorType.NodeBehavior:
                    EventAggregator.PublishOnUIThread(new ObjectTypeSelectionEventMessage(ObjectType.Node));
                    SelectNodeBehavior();
                    nodeBehavior.MouseDown(message.Sender, message.e);
                    break;
                case BehaviorType.ApproachBehavior:
                    EventAggregator.PublishOnUIThread(new ObjectTypeSelectionEventMessage(ObjectType.Approach));
                    SelectApproachBehavior();
                    approachBehavior.MouseDown(message.Sender, message.e);
                    break;
                case BehaviorType.ConnectionBehavior:
                    EventAggregator.PublishOnUIThread(new ObjectTypeSelectionEventMessage(ObjectType.Connection));
                    SelectConnectionBehavior();
                    connectionBehavior.MouseDown(message.Sender, message.e);
                    break;
                case BehaviorType.RefPointBehavior:
                    EventAggregator.PublishOnUIThread(new ObjectTypeSelectionEventMessage(ObjectType.ReferencePoint));
                    SelectRefPointBehavior();
                    refPointBehavior.MouseDown(message.Sender, message.e);
                    break;
                default:
                    break;
            }
            // currentMsg is rebuilt from its own previous Behavior, not from the dynamic one. A
            // later republish of currentMsg therefore returns to the mode that was active before.
            currentMsg = new BehaviorChangeEventMessage(currentMsg.Behavior);
        }

        /// <summary>
        /// The Handle.
        /// </summary>
        /// <param name="message">The message<see cref="BehaviorChangeEventMessage"/>.</param>
        public void Handle(BehaviorChangeEventMessage message)
        {
            // Ignored when the message is null.
            if (message == null)
                return;

            // Ruler measurements persist through pan/zoom and while still measuring; any other
            // mode change deletes the ruler line, its distance text and its dependent figures.
            if (message.Behavior != BehaviorType.PanZoom && message.Behavior != BehaviorType.RulerDrawer)
            {
                List<RulerLine> rulerLines = Drawing.Figures.OfType<RulerLine>().ToList();
                // only one line will exist at a time for RulerDrawer
                RulerLine line = rulerLines.FirstOrDefault();
                // make sure to delete all last drawn lines from ruler drawer
                if (line != null)
                {
                    Drawing.Figures.Remove(line);
                    Drawing.Figures.Remove(line.MeasuredDistanceText);
                    foreach (var dependency in line.Dependencies)
                    {
                        Drawing.Figures.Remove(dependency);
                    }
                }
            }
            switch (message.Behavior)
            {
                // Each behavior type maps to one Select method. Unknown types change nothing, but
                // the message is still stored as currentMsg below.
                case BehaviorType.ApproachBehavior:
                    SelectApproachBehavior();
                    break;
                case BehaviorType.ApproachDrawer:
                    SelectApproachDrawer();
                    break;
                case BehaviorType.RefPointBehavior:
                    SelectRefPointBehavior();
                    // For the three reference-point modes, the existing reference point's view
                    // model gets its toolbar move-only flag set to true only in move-only mode. A
                    // topology with no reference point skips this step.
                    if (topologyGraphic.RefPointGraphic != null)
                        (topologyGraphic.RefPointGraphic.DataContext as Position3DViewModel).ToolbarMoveOnlyRefPoint = false;
                    break;
                case BehaviorType.MoveOnlyRefPointBehavior:
                    SelectMoveOnlyRefPointBehavior();
                    if (topologyGraphic.RefPointGraphic != null)
                        (topologyGraphic.RefPointGraphic.DataContext as Position3DViewModel).ToolbarMoveOnlyRefPoint = true;
                    break;
                case BehaviorType.ConnectionBehavior:
                    SelectConnectionBehavior();
                    break;
                case BehaviorType.PanZoom:
                    SelectPanBehavior();
                    break;
                case BehaviorType.RefPointCreator:
                    SelectRefPointDrawer();
                    if (topologyGraphic.RefPointGraphic != null)
                        (topologyGraphic.RefPointGraphic.DataContext as Position3DViewModel).ToolbarMoveOnlyRefPoint = false;
                    break;
                case BehaviorType.IngressLaneDrawer:
                    SelectLaneDrawer(true, false);
                    break;
                case BehaviorType.EgressLaneDrawer:
                    SelectLaneDrawer(false, true);
                    break;
                case BehaviorType.NodeBehavior:
                    SelectNodeBehavior();
                    break;
                case BehaviorType.ConnectionCreator:
                    SelectConnectionDrawer();
                    break;
                case BehaviorType.PartialIntersectionConnectionDrawer:
                    SelectPartialIntersectionConnectionDrawer();
                    break;
                case BehaviorType.LocationPlanManipulator:
                    SelectLocationPlanBehavior();
                    break;
                case BehaviorType.LocationPlanLongLatManipulator:
                    SelectLocationPlanLongLatBehavior();
                    break;
                case BehaviorType.RulerDrawer:
                    SelectRulerDrawer();
                    break;
                case BehaviorType.IntersectionBehavior:
                    SelectIntersectionBehavior();
                    break;
                default:
                    break;
            }


            // Storing the message lets Space read its NextBehavior and lets right-mouse release
            // republish it.
            currentMsg = message;
        }

        /// <summary>
        /// The Handle.
        /// </summary>
        /// <param name="message">The message<see cref="SwitchToPanZoomBehaviorEventMessage"/>.</param>
        public void Handle(SwitchToPanZoomBehaviorEventMessage message)
        {
            // Switches to pan and passes the pointer press straight to it, without touching
            // currentMsg, so a later republish of currentMsg restores the earlier mode.
            SelectPanBehavior();
            panZoomBehavior.MouseDown(message.sender, message.e);
        }

        /// <summary>
        /// The Handle.
        /// </summary>
        /// <param name="message">The message<see cref="RequestLatLongMessage"/>.</param>
        public void Handle(RequestLatLongMessage message)
        {
            // Converts the requested latitude/longitude to a map pixel position.
            Point pixelPoint = mapControl.LatLongToPixelXY(message.Latitude, message.Longitude);

            // The reply echoes the request's Code, so whoever asked can match the answer to its
            // request.
            this.PublishOnUIThread(new ResponseLatLongMessage()
            {
                Position = pixelPoint,
                Code = message.Code
            });
        }

        #endregion

        #region Additional Methods
        private void SyncRefPointLocation(double lat, double lon)
        {
            // Rejects coordinates outside the valid ranges, for example latitude 91 or longitude
            // -181, before anything is stored.
            if (lat < -90 || lat > 90 || lon < -180 || lon > 180)
                throw new ArgumentOutOfRangeException();

            refPointLocation = new Location(lat, lon);

            // The drawing is aligned before the map is retargeted. When the map settles, the
            // centering or resize handlers align it again.
            SyncRefPointLocation();

            mapControl.TargetCenter = refPointLocation;
        }

        private void SyncRefPointLocation()
        {
            // The zoom level is truncated to an int before the resolution lookup, so a target zoom
            // of 18.7 is treated as 18. UnitLength is always updated, even when no reference point
            // exists.
            double resolutionPerMeter =
                MapConverter.GroundResolution(mapControl.TargetCenter.Latitude, (int)mapControl.TargetZoomLevel, mapControl);
            Drawing.CoordinateSystem.UnitLength = 1.0 / resolutionPerMeter;

            if (refPointLocation == null)
                return;

            // The reference point's viewport pixel is turned into drawing coordinates. The
            // coordinate system is then moved to that logical point so the figures sit over the
            // map.
            Point pixelPoint = mapControl.LocationToViewportPoint(refPointLocation);
            Point logicalPoint = Drawing.CoordinateSystem.ToLogical(pixelPoint);

            // An infinite logical coordinate is reported as an out-of-range error instead of being
            // passed to MoveTo.
            if (double.IsInfinity(logicalPoint.X) || double.IsInfinity(logicalPoint.Y))
                throw new ArgumentOutOfRangeException(
                    string.Format("logicalOrigin({0},{1})", logicalPoint.X, logicalPoint.Y));

            Drawing.CoordinateSystem.MoveTo(logicalPoint);
        }

        /// <summary>
        /// The CenterAnimationCompleted.
        /// </summary>
        /// <param name="sender">The sender<see cref="object"/>.</param>
        /// <param name="e">The e<see cref="object"/>.</param>
        private void CenterAnimationCompleted(object sender, object e)
        {
            // Fired when the map control finishes a centering animation; the drawing is re-aligned
            // to the map's final position.
            SyncRefPointLocation();
        }

        /// <summary>
        /// The OnViewReady.
        /// </summary>
        /// <param name="view">The view<see cref="object"/>.</param>
        protected override void OnViewReady(object view)
        {
            // Runs once the view exists: it wires Init to the view's drawing canvas and map
            // control and shows the resulting Drawing on the canvas.
            base.OnViewReady(view);
            MapView mapView = view as MapView;
            Init(mapView.drawingControl, mapView.mapControl);
            mapView.drawingControl.Drawing = Drawing;

            // Recenters on the same coordinates as initialGeoLocation at the initial zoom.
            mapControl.CenterMap(
                new Location(48.092083, 11.652278),
                            MapViewModel.InitZoomLevel);

            // Publishing PanZoom makes Handle(BehaviorChangeEventMessage) set currentMsg, which
            // the Space and right-mouse handlers read.
            this.PublishOnUIThread(new BehaviorChangeEventMessage(BehaviorType.PanZoom));
        }

        #endregion

        # region mapStuffOk

        public MapType GetMapType()
        {
            // Reports the map control's current source type.
            return mapControl.GetMapType();
        }

        private void SetOpenStreetMap()
        {
            // Each setter records the chosen source on the topology view model before
            // reconfiguring the control, so TopologyVM must be set when the map source is
            // switched.
            this.TopologyVM.MapType = MapType.OpenStreetMap;
            mapControl.SetWebProjection();
            // The server address comes from ConfigConstants using SSAP and BaseViewModel.TLAS.
            mapControl.SetOpenStreetMapURL(ConfigConstants.GetOSMServer(SSAP,
                                                                        BaseViewModel.TLAS, "OSM_SERVER_SECRET_PLACEHOLDER"));
            // Re-zooming at the viewport center to the truncated target zoom makes the new source
            // reload at the current zoom. ZoomLevel is then set to the same integer.
            mapControl.ZoomMap(mapControl.ViewportCenter, (int)mapControl.TargetZoomLevel);
            mapControl.ZoomLevel = (int)mapControl.TargetZoomLevel;
        }

        private void SetWebMapTileService()
        {
            this.TopologyVM.MapType = MapType.WebMapTileService;
            mapControl.SetWebProjection();
            // The tile layer is built by WmtsMapTileLayerGenerator and handed to the control.
            var MapTileLayer = WmtsMapTileLayerGenerator.GenerateWmtsMapTileLayer();
            mapControl.SetWebMapTileServiceLayer(MapTileLayer);
            mapControl.ZoomMap(mapControl.ViewportCenter, (int)mapControl.TargetZoomLevel);
            mapControl.ZoomLevel = (int)mapControl.TargetZoomLevel;
        }

        private void SetGoogleMap()
        {
            this.TopologyVM.MapType = MapType.GoogleStaticImageMap;
            mapControl.SetWebProjection();
            // The API key comes from the editor configuration through ConfigConstants.
            var googleMapsKey = ConfigConstants.GetGoogleMapsAPIKey(SSAP, 
                BaseViewModel.TLAS, ConfigurationSet.GetInstance().EditorConfig.GoogleMapsAPIKey, false);
            mapControl.SetGoogleAPIKey(googleMapsKey);
            // A missing key is reported as a system error, but the switch still continues and the
            // map is re-zoomed.
            if (string.IsNullOrEmpty(googleMapsKey))
            {
                InfoEventMessage msg = new InfoEventMessage(DateTime.Now, InfoLevelEnum.ERROR,
                    null, Common.Properties.Resources.GoogleKeyNA,
                    InfoTypeEnum.SYSTEM_ERROR);
                events?.PublishOnUIThread(msg);
            }
            mapControl.ZoomMap(mapControl.ViewportCenter, (int)mapControl.TargetZoomLevel);
            mapControl.ZoomLevel = (int)mapControl.TargetZoomLevel;
        }

        private void SetWebMapService()
        {
            // The previous source is kept so the catch block can restore it if setting up WMS
            // fails.
            var currentMapType = this.TopologyVM.MapType;
            this.TopologyVM.MapType = MapType.WebMapService;
            WebMapServiceConfig webServiceConfig = ConfigurationSet.GetInstance().EditorConfig.WebMapServiceConfig;
            try
            {
                mapControl.SetWebMapServiceMapURL(webServiceConfig.WebMapServiceUrl,
                    webServiceConfig.WebMapServiceLayers, webServiceConfig.ProxyUrl
                    );
                ((WmsImageLayer)mapControl.MapLayer).EventAggregator = this.events;
                // The configured projection name chooses the control's projection. Any name other
                // than the three listed publishes an error listing the supported projections and
                // returns before zoom and centering are set.
                switch (webServiceConfig.Projection)
                {
                    case "epsg:3395":
                        mapControl.SetProjectionType(APIMapControl.ProjectionEnum.WorldMercatorProjection);
                        break;
                    case "epsg:25832":
                        mapControl.SetProjectionType(APIMapControl.ProjectionEnum.GeoApiProjection);
                        break;
                    case "epsg:3857":
                        mapControl.SetProjectionType(APIMapControl.ProjectionEnum.WebMercatorProjection);
                        break;
                    default:
                        InfoEventMessage msg = new InfoEventMessage(DateTime.Now, InfoLevelEnum.ERROR,
                            null, Common.Properties.Resources.NotSupportWms + string.Join(", ", Common.Map.WmsProjectionHelper.SupportedProjections),
                            InfoTypeEnum.SYSTEM_ERROR);
                        events?.PublishOnUIThread(msg);
                        return;
                }
                // Applied once the projection is chosen.
                mapControl.SetZoomLevel();

                // A map center of exactly (0,0) counts as a first start, and the default initial
                // location is used instead.
                Location centerOfMap = mapControl.Center;
                if (isFirstTimeStartEditor())
                {
                    centerOfMap = initialGeoLocation;
                }
                // This immediate check can prompt only when isFirstTimeLoadingMap is already
                // false, meaning a WMS image has loaded before.
                SetInitLocationWMS(false, centerOfMap);

                ((MapImageLayer) mapControl.MapLayer).FinishLoadingImage += delegate(object sender, EventArgs args)
                {
                    // After each image load the check runs with the loading flag, which prompts
                    // only while isFirstTimeLoadingMap is still true. The flag is then cleared,
                    // and a zero pan re-aligns the drawing to the loaded image.
                    SetInitLocationWMS(true, centerOfMap);
                    isFirstTimeLoadingMap = false;
                    PublishOnUIThread(new PanEventMessage(new Point(0, 0)));
                };
            }
            catch (Exception)
            {
                // Any failure reverts the recorded map source, reports a proxy error, shows a WMS
                // error box and asks listeners to revert the map selection.
                TopologyVM.MapType = currentMapType;
                var msg = new InfoEventMessage(DateTime.Now, InfoLevelEnum.ERROR,
                    null, Common.Properties.Resources.ProxyError,
                    InfoTypeEnum.SYSTEM_ERROR);
                events?.PublishOnUIThread(msg);
                MessageBoxUtility.ShowError(Common.Properties.Resources.WMSError);
                events?.PublishOnUIThread(new RevertSelectedMapTileMessage());
            }
        }

        private bool IsLocationInBoundingBox(Location initLocation)
        {
            // Get bounding box
            WebMapServiceConfig webServiceConfig = ConfigurationSet.GetInstance().EditorConfig.WebMapServiceConfig;
            // Without a configured bounding box every location counts as inside.
            if (webServiceConfig.BoundingBox == null)
            {
                return true;
            }

            //Transform coordinate
            ProjectionTransformer transformer = new ProjectionTransformer(
                "wgs84"
                , WktStringEnum.Get(webServiceConfig.Projection));
            // The point is built as (longitude, latitude), x before y, then transformed from WGS84
            // into the configured projection and tested against the box, which is in that
            // projection.
            Point target = transformer.ToTarget(new Point(initLocation.Longitude, initLocation.Latitude));
            return webServiceConfig.BoundingBox.Contain(target);
        }

        private void SetInitLocationWMS(bool isInLoadingMapCodes, Location centerOfMap)
        {
            // Prompts only when the topology has no reference point, the center lies outside the
            // WMS bounding box, and the call matches the load phase. On first use, this means
            // after the first image load; afterwards, it means the immediate call.
            if (TopologyVM.RefPointVM == null && !IsLocationInBoundingBox(centerOfMap)
                && isFirstTimeLoadingMap == isInLoadingMapCodes
                )
            {
                WebMapServiceConfig webServiceConfig = ConfigurationSet.GetInstance().EditorConfig.WebMapServiceConfig;
                // On Yes, the configured WMS center point is converted from projected coordinates
                // to a location and the map is centered there at its target zoom.
                MessageBoxResult result = MessageBoxUtility.ShowConfirmYesNo(Common.Properties.Resources.WmsNavigateRecommend);
                if (result == MessageBoxResult.Yes)
                {
                    Location location = mapControl.MapProjection.PointToLocation(webServiceConfig.WmsCenterPoint);
                    mapControl.CenterMap(location, mapControl.TargetZoomLevel);
                }
            }
        }
        
        private bool isFirstTimeStartEditor()
        {
            // Exact (0,0) is read as a map that has not been positioned yet.
            return mapControl.Center.Latitude == 0 &&  mapControl.Center.Longitude == 0;
        }

        #endregion
    }
}

/*
 * Places the single reference point of an intersection. A click converts the cursor's canvas
 * position into latitude and longitude through the drawing's map converter, wraps the result in a
 * position view model and adds a reference point graphic under ParentGraphic. The click is refused
 * with a message when the drawing already holds a reference point. Unlike its base class, this
 * tool builds no free point figure itself and ignores key presses.
 */
using Caliburn.Micro;
using DynamicGeometry;
using IntersectionEditor.EventMessages;
using IntersectionEditor.Graphic.Figures;
using IntersectionEditor.ViewModels.Data;
using System.ComponentModel.Composition;
using APIMapControl;
using MapControl;
using System.Windows;
using System.Windows.Input;

namespace IntersectionEditor.Graphic.Behaviors.Drawers
{
    [Export(typeof(RefPointDrawer))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class RefPointDrawer : FreePointCreator, ITopologyGraphicDrawer
    {
        public IEventAggregator EventAggregator { get; set; }

        [ImportingConstructor]
        public RefPointDrawer(IEventAggregator eventAggregator)
        {
            EventAggregator = eventAggregator;

            if (EventAggregator != null)
            {
                EventAggregator.Subscribe(this);
            }
        }

        public override string Name => "Reference point";

        public override void MouseDown(object sender, MouseButtonEventArgs e)
        {
            var setRefPoint = false;
            // Scans every figure; a single existing RefPointFigure is enough to refuse the click.
            foreach (IFigure figure in Drawing.Figures)
            {
                if (figure is RefPointFigure)
                {
                    setRefPoint = true;
                    break;
                }
            }

            if (setRefPoint)
            {
                Common.Utilities.MessageBoxUtility.ShowInfo(Common.Properties.Resources.MessageRefPointExisted + "\n\n" + Common.Properties.Resources.MessageIntersectionHasOneRefPoint, Common.Properties.Resources.IntersectionEditorName);
                return;
            }

            Point coordinates = new Point(0, 0);

            Point position = e.GetPosition(ParentCanvas);

            //Use MapControl.dll to compute lat. and long. info 
            IMapControl mapConverter = (Drawing as Map2xDrawing).MapConverter;
            GeoPoint point = mapConverter.PixelXYToLatLong(position.X, position.Y);
            Position3DViewModel refPointViewModel = TopologyObjectViewModelFactory.CreatePosition3DViewModel
            (
                latitude: point.Latitude,
                longitude: point.Longitude
            );

            RefPointGraphic refPointGraphic = TopologyGraphicFactory.CreateRefPointGraphic(Drawing as Map2xDrawing, refPointViewModel);

            // The graphic becomes a child of ParentGraphic, which must be set before the user
            // clicks.
            ParentGraphic.AddChildByAction(refPointGraphic);
            
            return;
        }

        public override void MouseWheel(object sender, MouseWheelEventArgs e)
        {
            base.MouseWheel(sender, e);
            Point coordinates = e.GetPosition(ParentCanvas);
            // Publishes a zoom request centred on the cursor, with the reciprocal of the current
            // unit length as its value.
            EventAggregator.PublishOnUIThread(new ZoomEventMessage(coordinates, 1 / Drawing.CoordinateSystem.UnitLength));
        }

        protected override void OnGotFocus(object sender, RoutedEventArgs e)
        {
            Mouse.OverrideCursor = UIStyle.Cursors.AddItemCursor;
        }

        protected override void OnLostFocus(object sender, RoutedEventArgs e)
        {
            // Clears the cursor set in OnGotFocus and stops the tool.
            Mouse.OverrideCursor = null;
            Stopping();
        }

        public override void KeyDown(object sender, KeyEventArgs e)
        {
            // Replaces the base key handling, so no key, Escape included, has any effect while
            // this tool is active.
            return;
        }

        /// <summary>
        /// Receives the new reference point graphic.
        /// </summary>
        public ITopoObjectGraphic ParentGraphic { get; set; }
    }
}

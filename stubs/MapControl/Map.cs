// Stand-in for the XAML map control library (MapControl): the map panel with its view (center, zoom, heading) and base layer, written from this repository's callers.
namespace MapControl
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Threading;
    using MapControl.Projection;

    /// <summary>
    /// A panel that shows a base map layer and further children over the whole area, and keeps
    /// the view: the location at the viewport center, the zoom level and the heading. Changes
    /// take effect at once (there is no animation), so each Target value equals its current
    /// value. Tiles and images are not drawn.
    /// </summary>
    public class Map : Panel
    {
        /// <summary>
        /// The lowest zoom level the map goes to.
        /// </summary>
        private const double MinimumZoomLevel = 1d;

        private UIElement mapLayer;
        private MapProjection mapProjection;
        private Location center = new Location(0d, 0d);
        private double zoomLevel = MinimumZoomLevel;
        private double maxZoomLevel = 20d;
        private double heading;
        private Visibility layerVisibility = Visibility.Visible;
        private bool centerEventPending;

        /// <summary>
        /// The anchor of a mouse drag in viewport pixels, or null when no drag is under way.
        /// </summary>
        protected Point? mousePosition;

        public Map()
        {
            MapProjection = new WebMercatorProjection();
        }

        /// <summary>
        /// Raised once after the center has been moved by TargetCenter or CenterMap, when the
        /// dispatcher renders next, so zoom changes made in the same step are included.
        /// </summary>
        public event EventHandler CenterAnimationRenderCompleted;

        /// <summary>
        /// Raised after the map's size has changed and the view follows the new viewport center.
        /// </summary>
        public event EventHandler SizeChangedRender;

        /// <summary>
        /// The base layer, drawn below all other children. Null leaves the map without one.
        /// </summary>
        public UIElement MapLayer
        {
            get { return mapLayer; }
            set
            {
                if (mapLayer != null)
                {
                    Children.Remove(mapLayer);
                }
                mapLayer = value;
                if (mapLayer != null)
                {
                    mapLayer.Visibility = layerVisibility;
                    Children.Insert(0, mapLayer);
                }
            }
        }

        public MapProjection MapProjection
        {
            get { return mapProjection; }
            set
            {
                mapProjection = value;
                UpdateTransform();
            }
        }

        /// <summary>
        /// The location at the viewport center; (0, 0) until one is set.
        /// </summary>
        public Location Center
        {
            get { return center; }
        }

        public Location TargetCenter
        {
            get { return center; }
            set
            {
                center = value;
                UpdateTransform();
                RaiseCenterAnimationRenderCompleted();
            }
        }

        /// <summary>
        /// Kept between the minimum zoom level and MaxZoomLevel.
        /// </summary>
        public double ZoomLevel
        {
            get { return zoomLevel; }
            set
            {
                zoomLevel = Math.Min(Math.Max(value, MinimumZoomLevel), MaxZoomLevel);
                UpdateTransform();
            }
        }

        public double TargetZoomLevel
        {
            get { return ZoomLevel; }
            set { ZoomLevel = value; }
        }

        public double MaxZoomLevel
        {
            get { return maxZoomLevel; }
            set { maxZoomLevel = value; }
        }

        /// <summary>
        /// The heading in degrees: the direction that points up in the viewport.
        /// </summary>
        public double TargetHeading
        {
            get { return heading; }
            set
            {
                heading = value;
                UpdateTransform();
            }
        }

        /// <summary>
        /// The middle of the map's area in viewport pixels.
        /// </summary>
        public Point ViewportCenter
        {
            get { return new Point(ActualWidth / 2d, ActualHeight / 2d); }
        }

        public Point LocationToViewportPoint(Location location)
        {
            return MapProjection.LocationToViewportPoint(location);
        }

        public Location ViewportPointToLocation(Point point)
        {
            return MapProjection.ViewportPointToLocation(point);
        }

        /// <summary>
        /// Zooms about a viewport point, which keeps its location. The map shows whole zoom levels
        /// only, so the level is rounded, then kept within the limits.
        /// </summary>
        /// <returns>The zoom level applied.</returns>
        public double ZoomMap(Point origin, double zoomLevel)
        {
            var location = ViewportPointToLocation(origin);
            ZoomLevel = Math.Round(zoomLevel);
            TranslateMap(origin - LocationToViewportPoint(location));
            return ZoomLevel;
        }

        /// <summary>
        /// Moves the map content by a vector in viewport pixels.
        /// </summary>
        public void TranslateMap(Vector translation)
        {
            center = ViewportPointToLocation(ViewportCenter - translation);
            UpdateTransform();
        }

        public void CenterMap(Location location)
        {
            TargetCenter = location;
        }

        public void CenterMap(Location location, double zoomLevel)
        {
            ZoomLevel = zoomLevel;
            TargetCenter = location;
        }

        /// <summary>
        /// Shows or hides the base layer, also any base layer set later.
        /// </summary>
        public void SetVisible(bool isVisible)
        {
            layerVisibility = isVisible ? Visibility.Visible : Visibility.Hidden;
            if (mapLayer != null)
            {
                mapLayer.Visibility = layerVisibility;
            }
        }

        protected override Size MeasureOverride(Size availableSize)
        {
            foreach (UIElement child in Children)
            {
                child.Measure(availableSize);
            }
            return new Size();
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            foreach (UIElement child in Children)
            {
                child.Arrange(new Rect(finalSize));
            }
            return finalSize;
        }

        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            base.OnRenderSizeChanged(sizeInfo);
            UpdateTransform();
            SizeChangedRender?.Invoke(this, EventArgs.Empty);
        }

        private void UpdateTransform()
        {
            mapProjection?.SetViewportTransform(center, ViewportCenter, zoomLevel, heading);
        }

        private void RaiseCenterAnimationRenderCompleted()
        {
            if (centerEventPending)
            {
                return;
            }
            centerEventPending = true;
            Dispatcher.BeginInvoke(DispatcherPriority.Render, new Action(() =>
            {
                centerEventPending = false;
                CenterAnimationRenderCompleted?.Invoke(this, EventArgs.Empty);
            }));
        }
    }
}

namespace APIMapControl
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Net.Http;
    using System.Net;
    using global::MapControl;

    using MapControlMap = global::MapControl.Map;
    using global::MapControl.Projection;
    using Point = System.Windows.Point;

    /// <summary>
    /// Screen point.
    /// </summary>
    public struct ScreenPoint
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="APIMapControl.ScreenPoint"/> struct.
        /// </summary>
        /// <param name="x">The x coordinate.</param>
        /// <param name="y">The y coordinate.</param>
        public ScreenPoint(double x, double y)
        {
            _x = x;
            _y = y;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="T:APIMapControl.ScreenPoint"/> struct.
        /// </summary>
        /// <param name="point">The point coordinate.</param>
        public ScreenPoint(Point point)
        {
            _x = point.X;
            _y = point.Y;
        }

        /// <summary>
        /// Gets or sets the x.
        /// This value indicates the horizontal position of the instance, as measured in pixels from the
        /// left edge of the visible area.
        /// </summary>
        /// <value>The x.</value>
        public double X
        {
            get { return _x; }
            set { _x = value; }
        }

        /// <summary>
        /// Gets or sets the y.
        /// Indicates the vertical position of the instance, in pixels, from the top of the visible area.
        /// </summary>
        /// <value>The y.</value>
        public double Y
        {
            get { return _y; }
            set { _y = value; }
        }

        private double _x;
        private double _y;
    }

    /// <summary>
    /// Cartesian point.
    /// </summary>
    public struct CartesianPoint
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="APIMapControl.CartesianPoint"/> struct.
        /// </summary>
        /// <param name="x">The x coordinate.</param>
        /// <param name="y">The y coordinate.</param>
        public CartesianPoint(double x, double y)
        {
            _x = x;
            _y = y;
        }

        /// <summary>
        /// Gets or sets the x horizontal distance, in map unit, from the point of origin of the spatial reference.
        /// </summary>
        public double X
        {
            get { return _x; }
            set { _x = value; }
        }

        /// <summary>
        /// Gets or sets the y vertical distance, in map unit, from the point of origin of the spatial reference.
        /// </summary>
        public double Y
        {
            get { return _y; }
            set { _y = value; }
        }

        private double _x;
        private double _y;

    }

    /// <summary>
    /// Map control.
    /// </summary>
    public class MapControl : MapControlMap, IMapControl {

        /// <summary>
        /// WGS 84 equatorial radius in meters. GroudResolution uses it on every projection, not
        /// only on Web Mercator.
        /// </summary>
        private const int RADIUS = 6378137;

        private MapScale mapScale;
        private MapGraticule mapGraticule;
        private MapTypes mapTypes;

        /// <summary>
        /// Initializes a new instance of the <see cref="MapControl"/> class.
        /// </summary>
        public MapControl()
        {
            mapScale = new MapScale
            {
                HorizontalAlignment = HorizontalAlignment.Left,
                VerticalAlignment = VerticalAlignment.Bottom
            };

            mapGraticule = new MapGraticule
            {
                Opacity = 0.7
            };

            Children.Add(mapScale);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MapControl"/> class.
        /// </summary>
        /// <param name="googleMapsApiKey">Google maps API key.</param>
        /// <param name="wmtsLayer">Wmts layer.</param>
        public MapControl(string googleMapsApiKey, MapTileLayer wmtsLayer) : this()
        {
            mapTypes = new MapTypes(googleMapsApiKey, wmtsLayer);
            MapLayer = mapTypes.CurrentMapLayer;
        }

        /// <summary>
        /// Gets or sets the rotate.
        /// Gets or sets the current heading of the map in degrees.
        /// </summary>
        /// <value>The heading.</value>
        public double Rotate
        {
            get { return TargetHeading; }
            set { TargetHeading = value; }
        }

        /// <summary>
        /// The size in meters of a ground pixel at a given latitude.
        /// </summary>
        /// <param name="latitude">Latitude in degrees.</param>
        /// <param name="zoomLevel">Zoom level.</param>
        /// <returns>The ground resolution in meters</returns>
        public double GroudResolution(double latitude, double zoomLevel)
        {
            // Equator circumference over the pixel width of a 256-pixel tile world at this zoom,
            // times cos(latitude). For latitude 0 and zoom 0: 40075016.69 / 256 ≈ 156543.03 m per
            // pixel. At zoom 10 it is ≈ 152.87. At latitude 60 it is half, and it nears 0 at ±90.
            return 2 * Math.PI * RADIUS * Math.Cos(latitude * Math.PI / 180) / (256 * Math.Pow(2, zoomLevel));
        }

        /// <summary>
        /// The map scale ratio for a latitude and a zoom level on monitor with a given DPI.
        /// </summary>
        /// <param name="latitude">Latitude in degrees.</param>
        /// <param name="zoomLevel">Zoom level.</param>
        /// <param name="screenDpi">Screen dpi.</param>
        /// <returns>The scale ratio, e.g. 1:10000 if return value is 10000.</returns>
        public double MapScale(double latitude, int zoomLevel, int screenDpi)
        {
            // Meters per pixel times pixels per inch, over 0.0254 meters per inch. For latitude 0,
            // zoom 0 and 96 dpi: 156543.03 * 96 / 0.0254 ≈ 591.66 million, so the scale is about
            // 1:591,660,000. Only whole zoom levels can be passed here.
            return GroudResolution(latitude, zoomLevel) * screenDpi / 0.0254;
        }

        /// <summary>
        /// Convert LatLon to Pixel XY.
        /// </summary>
        /// <param name="latitude">Latitude in degrees.</param>
        /// <param name="longitude">Longitude in degrees.</param>
        /// <returns>Point in viewport pixel coordinates.</returns>
        public Point LatLongToPixelXY(double latitude, double longitude)
        {
            // The result is in viewport pixels, so it changes with each pan, zoom or heading
            // change.
            return LocationToViewportPoint(new Location(latitude, longitude));
        }

        /// <summary>
        /// Convert Pixel XY to LatLon.
        /// </summary>
        /// <param name="pixelX">Pixel x-value.</param>
        /// <param name="pixelY">Pixel y-value.</param>
        /// <returns>A GeoPoint which stores latitude and longitude in degrees.</returns>
        public GeoPoint PixelXYToLatLong(double pixelX, double pixelY)
        {
            var location = ViewportPointToLocation(new Point(pixelX, pixelY));
            return new GeoPoint(location.Latitude, location.Longitude);
        }

        public GeoPoint CaterXYToLatlong(double CaterX, double CaterY)
        {
            // This takes projected map units, not viewport pixels, so the current view does not
            // affect the result.
            var location = MapProjection.PointToLocation(new Point(CaterX, CaterY));
            return new GeoPoint(location.Latitude, location.Longitude);
        }

        /// <summary>
        /// Convert latitude and longitude to Cater's coordinate.
        /// </summary>
        /// <param name="latitude">Latitude in degrees.</param>
        /// <param name="longitude">Longitude in degrees.</param>
        /// <returns>Point is coordiante.</returns>
        public Point LatLongToCaterXY(double latitude, double longitude) {
            return MapProjection.LocationToPoint(new Location(latitude, longitude));
        }

        /// <summary>
        /// Any layer not matched here, including a null layer or a layer built by
        /// SetOpenStreetMapURL, reports OpenStreetMap.
        /// </summary>
        public MapType GetMapType() {
            if (MapLayer is GoogleStaticTileImageLayer) {
                return MapType.GoogleStaticImageMap;
            }
            if (MapLayer is WmsImageLayer){
                return MapType.WebMapService;
            }
            if (MapLayer is global::MapControl.Core.ImageLayer.WebMapTileServiceLayer){
                return MapType.WebMapTileService;
            }
            return MapType.OpenStreetMap;
        }

        /// <summary>
        /// Requires the two-argument constructor, because the parameterless one leaves mapTypes
        /// null. The name is set first because CurrentMapLayer looks its layer up by that name.
        /// WebMapService has no entry there, so use SetWebMapServiceMapURL for it.
        /// </summary>
        public void SetMapType(MapType mapType) {
            mapTypes.CurrentMapLayerName = mapType;
            MapLayer = mapTypes.CurrentMapLayer;
        }

        public void SetGoogleAPIKey(string apiKey) {
            // This layer is not stored in mapTypes. A later SetMapType(GoogleStaticImageMap)
            // brings back the layer built with the constructor's key.
            MapLayer = new GoogleStaticTileImageLayer(apiKey) {
                SourceName = "Google Map Static",
                Description = "Google Map Static",
                MinZoomLevel = 1,
                MaxZoomLevel =21,
                TileSource = new TileSource { UriFormat = "https://maps.googleapis.com/maps/api/staticmap?maptype=satellite" }
            };
        }

        public void SetOpenStreetMapURL(string url) {
            // This layer is not stored in mapTypes either, so SetMapType(OpenStreetMap) brings
            // back the default OpenStreetMap layer.
            MapLayer = new MapTileLayer {
                SourceName = "OpenStreetMap",
                Description = "© [OpenStreetMap Contributors](http://www.openstreetmap.org/copyright)",
                TileSource = new TileSource { UriFormat = url },
                MaxZoomLevel = 19
            };
        }

        public void SetWebMapTileServiceLayer(MapTileLayer wmtsLayer) {
            MapLayer = wmtsLayer;
        }

        /// <summary>
        /// new Uri throws for a null or malformed url. An empty proxy url leaves ProxyClient null.
        /// </summary>
        public void SetWebMapServiceMapURL(string url, string layer, string httpProxyUrl = "") {
            MapLayer = new WmsImageLayer {
                ServiceUri = new Uri(url),
                Layers = layer,
                Styles = "",
                Format = "image/png",
                ProxyClient = GetProxyClient(httpProxyUrl)
            };
        }

        public void SetWebProjection() {
            MapProjection = new WebMercatorProjection();
        }

        public void SetProjectionType(ProjectionEnum proType){
            // Each call creates a new projection instance. A value with no case leaves the current
            // projection unchanged.
            switch(proType){
                case ProjectionEnum.WebMercatorProjection:
                    MapProjection = new WebMercatorProjection();
                    break;
                case ProjectionEnum.WorldMercatorProjection:
                    MapProjection = new WorldMercatorProjection();
                    break;
                case ProjectionEnum.StereographicProjection:
                    MapProjection = new StereographicProjection();
                    break;
                case ProjectionEnum.OrthographicProjection:
                    MapProjection = new OrthographicProjection();
                    break;
                case ProjectionEnum.GnomonicProjection:
                    MapProjection = new GnomonicProjection();
                    break;
                case ProjectionEnum.EquirectangularProjection:
                    MapProjection = new EquirectangularProjection();
                    break;
                case ProjectionEnum.GeoApiProjection:
                    MapProjection = new GeoApiProjection();
                    break;
            }
        }

        /// <summary>
        /// Converts a length in viewport pixels to meters at the current ZoomLevel, using only the
        /// latitude of startPoint. At latitude 0 and zoom 10, 100 pixels is about 15,287 m.
        /// </summary>
        public double ToGeodeticLength(Point startPoint, double logicalLength) {
            Location startLocation = MapProjection.ViewportPointToLocation(startPoint);

            double groudResolution = GroudResolution(startLocation.Latitude, ZoomLevel );

            return groudResolution * logicalLength;
        }

        public double ZoomPosition(Point curPoint, double liveGroundResolution) {
            Location targetLocation = MapProjection.ViewportPointToLocation(curPoint);

            // This finds the zoom level whose ground resolution equals liveGroundResolution at the
            // latitude under curPoint.
            double targetZoomLevel = MapConverter.ToZoomLevel(targetLocation.Latitude, liveGroundResolution, this);

            // For GeoApiProjection the latitude-based level is replaced by the WMS one.
            if (MapProjection is GeoApiProjection) {
                targetZoomLevel = MapConverter.ToZoomLevelWms(liveGroundResolution);
            }

            double zoomLevel = ZoomMap(curPoint, targetZoomLevel);

            // The applied level is truncated to a whole number, so the returned resolution can
            // differ from the one requested.
            return MapConverter.GroundResolution(targetLocation.Latitude, (int)zoomLevel, this);
        }

        /// <summary>
        /// This only records the drag anchor. MoveMouse pans relative to it until ReleaseMouse
        /// clears it.
        /// </summary>
        public void CaptureMouse(Point currentMouse) {
            mousePosition = currentMouse;
        }

        public void ReleaseMouse() {
            mousePosition = null;
            ReleaseMouseCapture();
        }

        public void MoveMouse(Point newMousePosition) {
            // Moves before CaptureMouse or after ReleaseMouse are ignored.
            if (!mousePosition.HasValue) return;

            TranslateMap((newMousePosition - mousePosition.Value));

            // The anchor advances so each call pans only by the change since the last call. For
            // example, moves from (100,100) to (110,100) and then to (115,100) pan by 10 and then
            // by 5.
            mousePosition = newMousePosition;
        }

        public void MovePanning(Point startPoint, Point endPoint) {
            TranslateMap(endPoint - startPoint);
            // The anchor is left at endPoint, so a later MoveMouse continues from there.
            mousePosition = endPoint;
            ReleaseMouseCapture();
        }

        public void MovePanning(Point offset) {
            // The point is taken as an offset, not as a position.
            TranslateMap(new Vector(offset.X, offset.Y));
        }

        protected HttpClient GetProxyClient(string proxyUrl) {
            // A null or empty url gives no client, and the layer then fetches without a proxy
            // client.
            if (string.IsNullOrEmpty(proxyUrl)) {
                return null;
            }
            // The check is case-sensitive. The "http" prefix also admits https urls.
            if (!proxyUrl.StartsWith("http")) {
                throw new global::MapControl.Exceptions.InvalidProxyException("Setting for proxy is invalid");
            }
            // BypassOnLocal is false, so local addresses also go through the proxy.
            var httpClientHandler = new HttpClientHandler() {
                Proxy = new WebProxy(proxyUrl, false),
                UseProxy = true
            };

            // A new client is created on every call and handed to the caller. This method keeps no
            // reference to it.
            return new HttpClient(httpClientHandler);
        }

        public void SetZoomLevel() {
            // Levels of 22 or more are capped at 21, the Google layer's MaxZoomLevel.
            if (ZoomLevel >= 22) {
                if (MapProjection is GeoApiProjection) {
                    TargetZoomLevel = MapConverter.ToZoomLevelWms(TargetCenter, 21);
                }else {
                    TargetZoomLevel = 21;
                }

            } else if ((int)ZoomLevel == 1) {
                if (MapProjection is GeoApiProjection) {
                    TargetZoomLevel = MapConverter.ToZoomLevelWms(TargetCenter, (int)TargetZoomLevel);
                } else {
                    TargetZoomLevel = (int)TargetZoomLevel;
                }
            } else {
                // Otherwise the current level is truncated toward zero, so 5.7 becomes 5.
                // GeoApiProjection levels go through ToZoomLevelWms with the target center.
                if (MapProjection is GeoApiProjection) {
                    TargetZoomLevel = MapConverter.ToZoomLevelWms(TargetCenter, (int)ZoomLevel);
                } else {
                    TargetZoomLevel = (int)ZoomLevel;
                }

            }
             
        }

        /// <summary>
        /// Forwards to the base ZoomLevel so interface callers move the actual map.
        /// </summary>
        double IMapControl.ZoomLevel {
            get => ZoomLevel;
            set => ZoomLevel = value;
        }
    }
}

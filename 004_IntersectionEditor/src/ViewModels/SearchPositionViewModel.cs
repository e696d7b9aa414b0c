/*
 * Validates free-text position input and turns it into coordinates, either by parsing "latitude,
 * longitude" or by asking OpenStreetMapService for a highway match. The result is published as a
 * LocationEventMessage. Position's setter runs the pattern check on each change, which sets
 * IsPositionValid and so the CanGoPosition guard; GoPosition and EnterPressed both go through
 * HandleNavigatingEvent, which checks again before converting. The view model also tracks the
 * selected map tile and the tile before it, publishing SelectedMapEventMessage on changes and
 * restoring the earlier tile when a RevertSelectedMapTileMessage arrives.
 */
using Caliburn.Micro;
using Common;
using Common.Network;
using Common.Properties;
using Common.Utilities;
using IntersectionEditor.Models;
using MapControl;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Globalization;
using System.Text.RegularExpressions;
using MapType = APIMapControl.MapType;

namespace IntersectionEditor.ViewModels
{
    [Export(typeof(SearchPositionViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class SearchPositionViewModel : Common.ViewModels.BaseViewModel, IHandle<EventMessages.RevertSelectedMapTileMessage>
    {
        private string position;
        /// <summary>
        /// Tile that was selected before the last SelectedMapTile change; Handle restores it.
        /// </summary>
        private MapType previousMapType;
        const int DEFAULT_ZOOM_LEVEL = 19;

        [ImportingConstructor]
        public SearchPositionViewModel(IEventAggregator events) : base(events)
        {
            isPositionValid = false;
        }

        // Street, intersection(A & B)
        public string Position
        {
            get
            {
                return this.position ?? "";
            }
            set
            {
                this.position = value;
                CheckPositionPatternValid();
                NotifyOfPropertyChange(() => Position);
            }
        }
        public bool IsPositionValid
        {
            get
            {
                return this.isPositionValid;
            }

            set
            {
                isPositionValid = value;
                NotifyOfPropertyChange(() => IsPositionValid);
                NotifyOfPropertyChange(() => CanGoPosition);
            }
        }

        /// <summary>
        /// Backing field for IsPositionValid; it starts false, so GoPosition stays disabled until
        /// valid text arrives.
        /// </summary>
        public bool isPositionValid;

        MapType selectedMapTile = 0;

        public MapType SelectedMapTile
        {
            get
            {
                return this.selectedMapTile;
            }

            set
            {
                // Keep the old tile before replacing it so that a RevertSelectedMapTileMessage can
                // undo this change.
                previousMapType = selectedMapTile;
                selectedMapTile = value;
                NotifyOfPropertyChange(() => SelectedMapTile);
                PublishOnUIThread(new EventMessages.SelectedMapEventMessage(selectedMapTile));
            }
        }

        public void GoPosition()
        {
            HandleNavigatingEvent();
        }

        public bool CanGoPosition => IsPositionValid;

        public void EnterPressed()
        {
            HandleNavigatingEvent();
        }

        private void HandleNavigatingEvent()
        {
            // The pattern is checked again here because EnterPressed can run while the
            // CanGoPosition guard is false.
            if (CheckPositionPatternValid() == false)
            {
                ShowAddressNotFoundMessage(position);
                return;
            }
            ConvertToPoint(Position);
        }

        // check the address pattern(alphabet), latlong pattern(numeric)
        private bool CheckPositionPatternValid()
        { 
            if (string.IsNullOrEmpty(position))
            {
                IsPositionValid = false;
                return false;
            }
            
            // The first branch accepts two unsigned decimals separated by a comma, e.g. "50.77,
            // 6.09". The second accepts runs of letters joined by commas and is anchored only at
            // the end, so "Main Street" passes on its last word. Signed input such as "-6.1, 50"
            // matches neither branch.
            Regex r = new Regex(@"^([0-9]+(?:\.[0-9]+)?\s*,\s*[0-9]+(?:\.[0-9]+)?$)|(\p{L}+\s*(,\s*\p{L}+)*)$");
            IsPositionValid = r.IsMatch(position);
            
            return IsPositionValid;
        }

        /// <summary>
        /// Declared async void, so nothing awaits it; each failure path here reports by message or
        /// log and returns.
        /// </summary>
        private async void ConvertToPoint(string Street)
        {
            GeoPoint geo = new GeoPoint();

            // ValidatePlace decides between parsing coordinates directly and a lookup through the
            // map service.
            if (ValidatePlace(Street))
            {
                try
                {
                    // Spaces are removed and the text is split on commas; the first part becomes
                    // latitude and the second longitude, both parsed with invariant culture so
                    // that "." is the decimal separator.
                    string[] latLong = Street.Replace(" ", "").Split(',');

                    geo.Latitude = double.Parse(latLong[0], CultureInfo.InvariantCulture);
                    geo.Longitude = double.Parse(latLong[1], CultureInfo.InvariantCulture);
                }
                catch (Exception ex)
                {
                    PublishOnUIThread(new Common.EventMessages.InfoEventMessage(DateTime.Now, Common.EventMessages.InfoLevelEnum.INFO,
                                          null, ex.Message, Common.EventMessages.InfoTypeEnum.SYSTEM_ERROR));
                    return;
                }
            }
            else
            {
                try
                {
                    var OpenStreetMapService = new OpenStreetMapService(MapViewModel.SSAP, Common.ViewModels.BaseViewModel.TLAS);
                    var OSMDatas = await OpenStreetMapService.GetOSMDatas(Street);
                    // Only entries of the highway class count as a street match.
                    List<OSMData> listStreet = OSMDatas.FindAll(x => x.OSMDataClass == OSMData.OSMClass.highway);
                    // The first highway entry always matches its own coordinates, so this returns
                    // that entry. On an empty list Find runs no predicate and returns null, which
                    // leads to the not-found box.
                    var street = listStreet.Find(x => x.Latitude == listStreet[0].Latitude && x.Longitude == listStreet[0].Longitude);

                    if (street == null)
                    {
                        ShowAddressNotFoundMessage(Street);
                        return;
                    }

                    geo.Latitude = street.Latitude;
                    geo.Longitude = street.Longitude;
                }
                catch (Exception ex)
                {
                    Common.Logger.GetLog().Error(ex.Message, ex);
                    PublishOnUIThread(new Common.EventMessages.InfoEventMessage(DateTime.Now, Common.EventMessages.InfoLevelEnum.INFO,
                                          null, ex.Message, Common.EventMessages.InfoTypeEnum.SYSTEM_ERROR));
                    return;
                }
            }

            // Published without a zoom level, unlike the message built in
            // LocationNavigationViewModel.Locate.
            PublishOnUIThread(new EventMessages.LocationEventMessage(geo));
        }

        private void ShowAddressNotFoundMessage(string street)
        {
            var sTemp = Resources.NoLocationFound + Environment.NewLine + street + Environment.NewLine + Resources.NoLocationFoundHint;
            MessageBoxUtility.ShowError(sTemp, Resources.Error);
        }

        private bool ValidatePlace(string Street)
        {
            // The unescaped "." matches any single character and only the start is anchored, so
            // any text that begins in this shape is treated as coordinates; the Split and Parse in
            // ConvertToPoint then decide whether it is usable.
            String pattern1 = @"^(\d*.\d*\s*,\s*\d*.\d*)";
            return Regex.IsMatch(Street, pattern1);
        }

        /// <summary>
        /// Steps back to the map type selected before the current one.
        /// </summary>
        public void Handle(EventMessages.RevertSelectedMapTileMessage message)
        {
            // Assigns the field directly, so no SelectedMapEventMessage is published and
            // previousMapType keeps its value.
            this.selectedMapTile = this.previousMapType;
            NotifyOfPropertyChange("SelectedMapTile");
        }

        public void SetMapType(MapType mapType)
        {
            // Setting both fields makes a later revert stay on this tile; unlike Handle, this
            // method publishes the change.
            this.selectedMapTile = mapType;
            this.previousMapType = mapType;
            NotifyOfPropertyChange("SelectedMapTile");
            PublishOnUIThread(new EventMessages.SelectedMapEventMessage(selectedMapTile));
        }
    }
}

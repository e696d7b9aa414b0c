/*
 * Backs a dialog for typing the latitude and longitude of one of a location plan's two
 * georeference move points. The text fields start from the point's current values, with commas
 * turned into dots. CanExecuteOk parses and range-checks the text and caches the numbers in
 * latitude and longitude, which ExecuteOk writes to the point. For MovePoint1 or MovePoint2, the
 * new position goes through CheckDistance. If rejected, it is rolled back with an error; otherwise
 * it is handed to the behavior as GeoReferentPoint1 or GeoReferentPoint2 before the dialog closes.
 */
using Caliburn.Micro;
using Common;
using Common.ViewModels;
using Common.Utilities;
using GuiLabs.Undo;
using IntersectionEditor.Graphic.Behaviors;
using IntersectionEditor.Graphic.Figures;
using IntersectionEditor.ViewModels.Data;
using ProjNet.CoordinateSystems;
using ProjNet.CoordinateSystems.Transformations;
using System;
using System.ComponentModel.Composition;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Input;


namespace IntersectionEditor.ViewModels
{
    public class SetMovePointLocationPlanCoordinateViewModel : DialogViewModel
    {
        private string latitudeText;
        private string longitudeText;
        /// <summary>
        /// Written only when CanExecuteOk succeeds. ExecuteOk uses these values, so the Ok check
        /// must have run against the current text.
        /// </summary>
        private double latitude;
        private double longitude;

        private LocationPlanLongLatBehavior locationPlanLongLatBehavior = null;
        MovePoint movePoint = null;

        /// <summary>  
        /// Ok Command register  
        /// </summary>  
        public ICommand OkCommand { get; protected set; }

        public string LatitudeText
        {
            get => latitudeText;
            set
            {
                latitudeText = value;
                NotifyOfPropertyChange(nameof(LatitudeText));
            }
        }
        public string LongitudeText
        {
            get => longitudeText;
            set
            {
                longitudeText = value;
                NotifyOfPropertyChange(nameof(LongitudeText));
            }
        }

        public double Top { get; set; }
        public double Left { get; set; }

        public SetMovePointLocationPlanCoordinateViewModel(IEventAggregator eventAggregator, LocationPlanLongLatBehavior locationPlanSpecialBehavior, MovePoint movePoint)
            : base(eventAggregator)
        {
            this.locationPlanLongLatBehavior = locationPlanSpecialBehavior;
            this.movePoint = movePoint;

            // ToString uses the current culture, so a comma decimal separator becomes a dot,
            // matching the invariant parse in CanExecuteOk. For example, "48,5" becomes "48.5".
            LatitudeText = movePoint.Latitude.ToString().Replace(",",".");
            LongitudeText = movePoint.Longitude.ToString().Replace(",", ".");
        }

        # region Ok Button Command Implementation

        /// <summary>  
        /// Logic for Ok Button Command handler, return true if validation passed  
        /// </summary>  
        /// <returns></returns>  
        private bool CanExecuteOk()
        {
            // Any comma disables Ok, so "48,5" is refused even where the current culture would
            // read it as 48.5.
            if (string.IsNullOrWhiteSpace(LatitudeText) || string.IsNullOrWhiteSpace(LongitudeText)||
                LatitudeText.Contains(",") || LongitudeText.Contains(","))
            {
                return false;
            }

            double latConvert, lonConvert;
            // Both the current-culture TryParse and the invariant Parse below must accept the
            // text; only the invariant results are kept.
            if (!double.TryParse(LatitudeText, out latConvert) || !double.TryParse(LongitudeText, out lonConvert))
            {
                return false;
            }
            else
            {
                latConvert = double.Parse(LatitudeText, CultureInfo.InvariantCulture);
                lonConvert = double.Parse(LongitudeText, CultureInfo.InvariantCulture);

                // Coordinates that fail the Position3DViewModel range checks disable Ok.
                if (!Position3DViewModel.LatitudeIsValid2(latConvert) || !Position3DViewModel.LongitudeIsValid2(lonConvert))
                {
                    return false;
                }
                else
                {
                    // Caching the values here is a side effect of the Ok check, and ExecuteOk
                    // depends on it.
                    latitude = latConvert;
                    longitude = lonConvert;
                    return true; //Ok Button is enabled                  
                }
            }
        }

        /// <summary>  
        /// Operation to be performed when Ok Button Command executed, close the dialog  
        /// </summary> 
        private void ExecuteOk()
        {

            // The old values are kept so the point can be restored when the distance check fails.
            double previousLatitude = movePoint.Latitude;
            double previousLongitude = movePoint.Longitude;

            //set MovePoint 
            movePoint.Latitude = latitude;
            movePoint.Longitude = longitude;

            // A move point that is neither MovePoint1 nor MovePoint2 keeps the new coordinates
            // with no distance check.
            if (movePoint == locationPlanLongLatBehavior.LocationPlanFigure.MovePoint1)
            {
                //check distance between point1 and point2
                Point GeoReferentPoint1 = new Point(latitude, longitude);
                // The Point holds latitude as X and longitude as Y. The second argument matches
                // this branch's reference point, 1 here and 2 below. On failure the point is
                // restored and the dialog stays open.
                if (!locationPlanLongLatBehavior.CheckDistance(GeoReferentPoint1, 1))
                {
                    movePoint.Latitude = previousLatitude;
                    movePoint.Longitude = previousLongitude;
                    MessageBoxUtility.ShowError(Common.Properties.Resources.MessageCannotSetPointTooClose);
                    return;
                }

                //recalculate the referent pixel coordinate according to the latitude and longitude
                locationPlanLongLatBehavior.GeoReferentPoint1 = GeoReferentPoint1;

            }
            else if (movePoint == locationPlanLongLatBehavior.LocationPlanFigure.MovePoint2)
            {
                //check distance between point1 and point2
                Point GeoReferentPoint2 = new Point(latitude, longitude);
                if (!locationPlanLongLatBehavior.CheckDistance(GeoReferentPoint2, 2))
                {
                    movePoint.Latitude = previousLatitude;
                    movePoint.Longitude = previousLongitude;
                    MessageBoxUtility.ShowError(Common.Properties.Resources.MessageCannotSetPointTooClose);
                    return;
                }

                //recalculate the referent pixel coordinate according to the latitude and longitude
                locationPlanLongLatBehavior.GeoReferentPoint2 = GeoReferentPoint2;
            }

            // Reached only when no distance check failed.
            TryClose(); //Close window and release control back
        }


        #endregion
    }
}

/*
 * Holds either a coordinate pair or a street name for map navigation, and never keeps both at
 * once. When Locate runs, it publishes a LocationEventMessage at a fixed zoom level. Each text
 * setter parses and stores its value, clears the other kind of input, and raises change
 * notifications for itself and for the CanLocate and CanReset guards, which Caliburn.Micro uses to
 * enable the Locate and Reset actions.
 */
using Caliburn.Micro;
using Common;
using IntersectionEditor.EventMessages;
using MapControl;
using System;
using System.ComponentModel.Composition;

namespace IntersectionEditor.ViewModels
{
	[Export(typeof(LocationNavigationViewModel))]
	[PartCreationPolicy(CreationPolicy.NonShared)]
	public class LocationNavigationViewModel : Common.ViewModels.BaseViewModel
	{
        /// <summary>
        /// Zoom level sent with every location that Locate publishes.
        /// </summary>
        const int DEFAULT_ZOOM_LEVEL = 19;
		
        /// <summary>
        /// The fields start with a preset coordinate pair, so CanLocate and CanReset are true
        /// before the user types anything.
        /// </summary>
        double? longitude = 6.094269;
        double? latitude = 50.778245;
        string street = null;

		[ImportingConstructor]
		public LocationNavigationViewModel(IEventAggregator events) : base(events)
		{
        }

        public string Longitude
        {
            get
            {
                return (this.longitude != null) ? this.longitude.Value.ToString() : "";
            }
            set
            {
                try
                {
                    longitude = value == null ? (double?)null : Convert.ToDouble(value);
                    if (longitude != null)
                    {
                        // Clamp to the longitude range, e.g. 200 becomes 180 and -200 becomes
                        // -180, then drop any street so that only coordinates remain.
                        longitude = Math.Min(Math.Max(longitude.Value, -180.0), 180.0);
                        Street = null;
                    }
                }
                catch
                {
                    longitude = null;
                }
                NotifyOfPropertyChange(() => Longitude);
                NotifyOfPropertyChange(() => CanLocate);
                NotifyOfPropertyChange(() => CanReset);
            }
        }

        public string Latitude
        {
            get
            {
                return (this.latitude != null) ? this.latitude.Value.ToString() : "";
            }
            set
            {
                try
                {
                    latitude = value == null ? (double?)null : Convert.ToDouble(value);
                    if (latitude != null)
                    {
                        // Clamp to the latitude range, e.g. 95 becomes 90.
                        latitude = Math.Min(Math.Max(latitude.Value, -90.0), 90.0);
                        Street = null;
                    }
                }
                catch
                {
                    latitude = null;
                }
                NotifyOfPropertyChange(() => Latitude);
                NotifyOfPropertyChange(() => CanLocate);
                NotifyOfPropertyChange(() => CanReset);
            }
        }

        public string Street
        {
            get
            {
                return this.street ?? "";
            }
            set
            {
                this.street = value;
                // A non-null street clears both coordinates; those setters receive null, so they
                // do not call back into Street.
                if (value != null)
                {
                    Latitude = null;
                    Longitude = null;
                }

                NotifyOfPropertyChange(() => Street);
                NotifyOfPropertyChange(() => CanLocate);
                NotifyOfPropertyChange(() => CanReset);
            }
        }

        public bool CanLocate
        {
            get
            {
                // Coordinates need both halves, while a street alone is enough.
                return (latitude != null && longitude != null) || (street != null);
            }
        }

        public bool CanReset
        {
            get
            {
                return latitude != null || longitude != null || street != null;
            }
        }

        public void Locate()
        {
            LocationEventMessage message = null;
            if (latitude != null && longitude != null)
            {
                GeoPoint location = new GeoPoint(latitude.Value, longitude.Value);
                message = new LocationEventMessage(location, DEFAULT_ZOOM_LEVEL);
            }
            // A street overrides coordinates when both are set, though the setters keep only one
            // kind at a time.
            if (street != null)
            {
                message = new LocationEventMessage(street, DEFAULT_ZOOM_LEVEL);
            }
            if (message != null)
            {
                this.PublishOnUIThread(message);
            }
        }

        public void Reset()
        {
            // Empty strings make the coordinate setters throw and fall back to null; the street is
            // left unchanged.
            Latitude = "";
            Longitude = "";
        }
	}
}

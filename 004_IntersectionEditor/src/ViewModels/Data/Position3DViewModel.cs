/*
 * Wraps a J2735 Position3D reference point for the editor's property grid and tree, converting its
 * stored integers to display units: latitude and longitude in ten-millionths of a degree,
 * elevation in tenths. Every setter rounds back to an integer, silently drops values that overflow
 * Int32, and raises change notifications that the constructor routes to the base class's
 * modification handler. Latitude and longitude edits are further gated by ContextInfo, and an
 * elevation change walks the parent topology's lanes so their first nodes recompute elevation.
 */
using System;

using IntersectionEditor.Validations;

using J2735;

using Common.Attributes;
using Common.Utilities;

using System.ComponentModel;
using System.Linq.Expressions;
using System.Xml.Serialization;

namespace IntersectionEditor.ViewModels.Data
{
    public class Position3DViewModel : AbstractTopoObjectViewModel, Common.Actions.IContextInfo
    {

        /// <summary>
        /// The model that every property below reads from and writes to.
        /// </summary>
        private readonly Position3D position3D;

        [Browsable(false)]
        public override object DataModel
        {
            get { return position3D; }
        }

        [Browsable(false)]
        public override string DisplayText
        {
            get
            {
                // Seven decimal places show the full 1e-7 degree resolution, so a stored 481234567
                // prints as 48.1234567.
                return string.Format("{0} ({1:f7}; {2:f7})", Common.Properties.Resources.ReferencePoint, Latitude, Longitude);
            }
        }

        /// <summary>
        /// A reference point has no children; each of these child operations throws if called.
        /// </summary>
        public override void AddChild(ITopologyObjectViewModel childVM, int index)
        {
            throw new NotImplementedException();
        }

        public override bool CanAddChild(Type childType, int index)
        {
            throw new NotImplementedException();
        }

        public override void RemoveChild(ITopologyObjectViewModel childVM)
        {
            throw new NotImplementedException();
        }

        public override int ChildIndex(ITopologyObjectViewModel childVM)
        {
            throw new NotImplementedException();
        }

        public override string Tooltip
        {
            get
            {
                var tooltip = string.Format("{0}: {1}\n",
                    Common.Properties.Resources.Latitude,
                    Latitude)
                + string.Format("{0}: {1}\n",
                    Common.Properties.Resources.Longitude,
                    Longitude)
                + string.Format("{0}: {1}",
                    Common.Properties.Resources.Elevation,
                    Elevation);

                return tooltip;
            }
        }

        [Browsable(false)]
        public bool ToolbarMoveOnlyRefPoint { get; set; }

        /// <summary>
        /// The Latitude and Longitude setters read this as a bool. Null blocks those edits, true
        /// limits each change to 0.004 degrees, and false allows any change, so it must hold a bool
        /// or null.
        /// </summary>
        [Browsable(false)]
        public object ContextInfo
        {
            get; set;
        }

        [LocalizedDisplayNameAttribute("Latitude")]
        public double Latitude
        {
            get => position3D.Latitude / Math.Pow(10, 7);
            set
            {
                if (ContextInfo == null)
                    return;

                // 0.004 degrees equals 40000 stored units, so from 48.0000000 a move to 48.0030000
                // is applied but a move to 48.0050000 is ignored.
                if (((bool) ContextInfo) && Math.Abs(value - position3D.Latitude / Math.Pow(10, 7)) > 0.004)
                    return;

                try
                {
                    // For example 48.1234567 becomes 481234567. A value like 300 scales past
                    // Int32.MaxValue, so Convert.ToInt32 throws and the setter returns with no
                    // notification.
                    position3D.Latitude = Convert.ToInt32(Math.Round(value * Math.Pow(10, 7)));
                }
                catch
                {
                    return;
                }
                // DisplayText is derived from Latitude, so it is notified too; the lambda yields
                // the property's name without a string literal.
                NotifyOfPropertyChange("Latitude");
                NotifyOfPropertyChange(PropertyUtility.GetPropertyName(() => DisplayText));
            }
        }

        [Obsolete]
        public bool LatitudeIsValid(double latitude)
        {
            var MAX_LATITUDE_VALUE = 90.0000001; // as per ISO 19035, convert hemispherical (southern/northern) to signed
            var MIN_LATITUDE_VALUE = -90.0000000;
            if (latitude > MAX_LATITUDE_VALUE || latitude < MIN_LATITUDE_VALUE)
            {
                return false;
            }
            else
                return true;
        }

        /// <summary>
        /// Same check as the obsolete instance method, but static. Both bounds are inclusive, so
        /// 90.0000001 is valid and -90.0000001 is not.
        /// </summary>
        public static bool LatitudeIsValid2(double latitude)
        {
            var MAX_LATITUDE_VALUE = 90.0000001; // as per ISO 19035, convert hemispherical (southern/northern) to signed
            var MIN_LATITUDE_VALUE = -90.0000000;
            if (latitude > MAX_LATITUDE_VALUE || latitude < MIN_LATITUDE_VALUE)
            {
                return false;
            }
            else
                return true;
        }

        [LocalizedDisplayNameAttribute("Longitude")]
        public double Longitude
        {
            get => position3D.Longitude / Math.Pow(10, 7);
            set
            {
                if (ContextInfo == null)
                    return;

                // Same gate as Latitude: when ContextInfo is true, jumps beyond 0.004 degrees are
                // dropped.
                if (((bool) ContextInfo) && Math.Abs(value - position3D.Longitude / Math.Pow(10, 7)) > 0.004)
                    return;

                try
                {
                    position3D.Longitude = Convert.ToInt32(Math.Round(value * Math.Pow(10, 7)));
                }
                catch
                {
                    return;
                }
                NotifyOfPropertyChange("Longitude");
                NotifyOfPropertyChange(PropertyUtility.GetPropertyName(() => DisplayText));
            }
        }

        [Obsolete]
        public bool LongitudeIsValid(double longitude)
        {
            var MAX_LONGETUDE_VALUE = 180.0000001;  // as per ISO 19035, convert hemispherical (east/west) to signed
            var MIN_LONGETUDE_VALUE = -179.9999999;
            if (longitude > MAX_LONGETUDE_VALUE || longitude < MIN_LONGETUDE_VALUE)
            {
                return false;
            }
            else
                return true;
        }

        /// <summary>
        /// The range is asymmetric and inclusive: -180 itself is rejected, while 180.0000001 is
        /// accepted.
        /// </summary>
        public static bool LongitudeIsValid2(double longitude)
        {
            var MAX_LONGETUDE_VALUE = 180.0000001;  // as per ISO 19035, convert hemispherical (east/west) to signed
            var MIN_LONGETUDE_VALUE = -179.9999999;
            if (longitude > MAX_LONGETUDE_VALUE || longitude < MIN_LONGETUDE_VALUE)
            {
                return false;
            }
            else
                return true;
        }

        /// <summary>
        /// Unlike latitude and longitude, elevation has no ContextInfo gate.
        /// </summary>
        [LocalizedDisplayNameAttribute("Elevation_m")]
        public double Elevation
        {
            // Stored in tenths, so 1234 reads as 123.4.
            get => position3D.Elevation / Math.Pow(10, 1);
            set
            {
                try
                {
                    position3D.Elevation = Convert.ToInt32(Math.Round(value * Math.Pow(10, 1)));
                }
                catch
                {
                    return;
                }
                NotifyOfPropertyChange("Elevation");

                // This requires Parent to be a topology view model and each lane to have at least
                // one node, since NodeVMs[0] is indexed directly.
                var intersectionGeometryVM = this.Parent as AbstractTopologyViewModel;
                foreach (GenericLaneViewModel laneVM in intersectionGeometryVM.LaneVMs)
                {
                    // Only the first node of each lane is told to recompute; no other node is
                    // touched here.
                    laneVM.NodeVMs[0].RecalculateElevation();
                }
            }
        }

        /// <summary>
        /// Inclusive range from -409.6 to 6143.9, in the same tenths-based units that Elevation
        /// returns.
        /// </summary>
        [Obsolete]
        public bool ElevationIsValid(double elevation)
        {
            var MAX_ELEVATION_VALUE = 6143.9; // For details See SAE J2735_201603, DF_Elevation
            var MIN_ELEVATION_VALUE = -409.6; // For details See SAE J2735_201603, DF_Elevation
            if (elevation > MAX_ELEVATION_VALUE || elevation < MIN_ELEVATION_VALUE)
            {
                return false;
            }
            else
                return true;
        }


        /// <summary>
        /// Inverse flag for binding, so the verified coordinate fields are read-only while no
        /// verified coordinate is specified.
        /// </summary>
        [Browsable(false)]
        public bool IsReadOnlyVerifiedCoordinates
        {
            get => !VerifiedCoordinationSpecified;
        }

        [LocalizedDisplayNameAttribute("VerifiedCoordinationSpecified")]
        public bool VerifiedCoordinationSpecified
        {
            // True if either model flag is set; the setter writes both flags, so after any edit
            // they agree.
            get => position3D.VerifiedLatitudeSpecified || position3D.VerifiedLongitudeSpecified;
            set
            {
                position3D.VerifiedLatitudeSpecified = value;
                position3D.VerifiedLongitudeSpecified = value;
                NotifyOfPropertyChange("VerifiedCoordinationSpecified");
                NotifyOfPropertyChange(PropertyUtility.GetPropertyName(() => DisplayText));
                // IsReadOnlyVerifiedCoordinates depends on this flag, so it has to be announced
                // again for bound controls to update.
                NotifyOfPropertyChange(PropertyUtility.GetPropertyName(() => IsReadOnlyVerifiedCoordinates));
            }
        }
        /// <summary>
        /// There is no ContextInfo gate or range check here; an overflowing value is ignored, as in
        /// Latitude.
        /// </summary>
        [LocalizedDisplayNameAttribute("VerifiedLatitude")]
        public double VerifiedLatitude
        {
            get => position3D.VerifiedLatitude / Math.Pow(10, 7);
            set
            {
                try
                {
                    position3D.VerifiedLatitude = Convert.ToInt32(Math.Round(value * Math.Pow(10, 7)));
                }
                catch
                {
                    return;
                }
                NotifyOfPropertyChange("VerifiedLatitude");
            }
        }

        [LocalizedDisplayNameAttribute("VerifiedLongitude")]
        public double VerifiedLongitude
        {
            get => position3D.VerifiedLongitude / Math.Pow(10, 7);
            set
            {
                try
                {
                    position3D.VerifiedLongitude = Convert.ToInt32(Math.Round(value * Math.Pow(10, 7)));
                }
                catch
                {
                    return;
                }
                NotifyOfPropertyChange("VerifiedLongitude");
            }
        }

        [Browsable(false)]
        public bool IsReadOnlyVerifiedElevation
        {
            get => !VerifiedElevationSpecified;
        }

        /// <summary>
        /// Drives IsReadOnlyVerifiedElevation the same way the coordinate flag drives its own
        /// read-only flag.
        /// </summary>
        [LocalizedDisplayNameAttribute("VerifiedElevationSpecified")]
        public bool VerifiedElevationSpecified
        {
            get => position3D.VerifiedElevationSpecified;
            set
            {
                position3D.VerifiedElevationSpecified = value;
                NotifyOfPropertyChange("VerifiedElevationSpecified");
                NotifyOfPropertyChange(PropertyUtility.GetPropertyName(() => DisplayText));
                NotifyOfPropertyChange(PropertyUtility.GetPropertyName(() => IsReadOnlyVerifiedElevation));
            }
        }

        /// <summary>
        /// Scaled in tenths like Elevation, but changing it does not trigger any lane node
        /// recalculation.
        /// </summary>
        [LocalizedDisplayNameAttribute("VerifiedElevation_m")]
        public double VerifiedElevation
        {
            get => position3D.VerifiedElevation / Math.Pow(10, 1);
            set
            {
                try
                {
                    position3D.VerifiedElevation = Convert.ToInt32(Math.Round(value * Math.Pow(10, 1)));
                }
                catch
                {
                    return;
                }
                NotifyOfPropertyChange("VerifiedElevation");
            }
        }

        public Position3DViewModel(Position3D position3D)
        {
            this.position3D = position3D;

            // Every notification raised by the setters reaches MarkModifiedOnPropertyChanged
            // through this subscription, so the setters here make no separate MarkModified call.
            this.PropertyChanged += MarkModifiedOnPropertyChanged;
        }
    }
}

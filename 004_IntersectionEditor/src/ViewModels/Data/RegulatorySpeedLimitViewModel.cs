/*
 * Exposes a J2735 regulatory speed limit to the property grid, converting the stored speed to a
 * whole-number value through the two RegulatorySpeedLimit constants and back. This class does not
 * subscribe to its own change events, so each setter calls MarkModified itself after notifying.
 */
using System;

using J2735;
using Common.Attributes;



namespace IntersectionEditor.ViewModels.Data
{
    public class RegulatorySpeedLimitViewModel : AbstractTopoObjectViewModel,ICloneable
    {
        private readonly RegulatorySpeedLimit speedLimit;

        public override object DataModel
        {
            get { return speedLimit; }
        }

        [LocalizedDisplayNameAttribute("Speed")]
        public uint Speed
        {
            // The raw speed is multiplied by METER_PER_SEC_0_02 and then by
            // METER_PER_SEC_OVER_KM_PER_H, then rounded to a whole number. Because of that
            // rounding, a trip through the getter and setter can shift the stored value.
            get
            {
                return (uint)Math.Round(Mps002ToKmph(speedLimit.speed));
            }
            set
            {
                // This is the reverse conversion, rounded. A result above 65535 makes
                // Convert.ToUInt16 throw; the exception is not caught here, and the model and
                // notifications are left untouched.
                speedLimit.speed = Convert.ToUInt16(Math.Round(KmphToMps002(value)));
                NotifyOfPropertyChange("Speed");
                MarkModified();
            }
        }

        [LocalizedDisplayNameAttribute("Type")]
        public SpeedLimitTypeName TypeName
        {
            get
            {
                return speedLimit.type.ItemElementName;
            }
            set
            {
                speedLimit.type.ItemElementName = value;
                NotifyOfPropertyChange("TypeName");
                MarkModified();
            }
        }

        public override string DisplayText
        {
            get
            {
                // Shows the raw stored speed, not the converted value that Speed returns.
                return string.Format("{0}:{1}",speedLimit.speed,speedLimit.type.ItemElementName);
            }
        }

        public RegulatorySpeedLimitViewModel(RegulatorySpeedLimit speedLimitItem)
        {
            speedLimit = speedLimitItem;
        }

        public override void AddChild(ITopologyObjectViewModel childVM, int index)
        {
            throw new NotImplementedException();
        }

        public override bool CanAddChild(Type childType, int index)
        {
            throw new NotImplementedException();
        }

        public override int ChildIndex(ITopologyObjectViewModel childVM)
        {
            throw new NotImplementedException();
        }

        public override void RemoveChild(ITopologyObjectViewModel childVM)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Shallow copy: the clone shares the same RegulatorySpeedLimit model, so edits made
        /// through either view model change both.
        /// </summary>
        public object Clone()
        {
            return this.MemberwiseClone();
        }
        
        private double Mps002ToKmph(double mps002Value)
        {
            return (mps002Value * RegulatorySpeedLimit.METER_PER_SEC_0_02) * RegulatorySpeedLimit.METER_PER_SEC_OVER_KM_PER_H;
        }

        private double KmphToMps002(double kmphValue)
        {
            return (kmphValue / RegulatorySpeedLimit.METER_PER_SEC_OVER_KM_PER_H) / RegulatorySpeedLimit.METER_PER_SEC_0_02;
        }
    }
}

/*
 * Range-checks single map fields against fixed bounds and reports each outcome as a one-element
 * list of ValidationResult. Every method builds a fresh list holding either
 * ValidationResult.Success, which is null, or a result with a fixed message. Callers must
 * therefore inspect the single entry, because the list's count is one in both cases. The methods
 * share no state and can be called in any order.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace J2735.Checks
{
    /// <summary>
    /// The Obsolete attribute makes the compiler warn wherever this class is referenced.
    /// </summary>
    [System.Obsolete]
    public class CommonFieldCheck : ICommonCheck
    {
        public ICollection<ValidationResult> IsRefPointValid(Position3D position)
        {
            // Latitude passes from -900000000 to 900000000 and longitude from -1799999999 to
            // 1800000000, both inclusive. Elevation is range-checked only when elevationSpecified
            // is true, and then must lie from -4096 to 61439. For example, lat 900000001 fails
            // even with no elevation set.
            if (position.lat >= -900000000 && position.lat < 900000001 && position.@long >= -1799999999 && position.@long < 1800000001 && (position.elevationSpecified && position.elevation >= -4096 && position.elevation <= 61439 || !position.elevationSpecified))
            {
                var list = new List<ValidationResult>();
                list.Add(ValidationResult.Success);
                return list;
            }
            else
            {
                var list = new List<ValidationResult>();
                list.Add(new ValidationResult("Ref point is not valid"));
                return list;
            }
        }

        public ICollection<ValidationResult> IsLaneWidthValid(ushort laneWidth)
        {
            // Zero is rejected, while MAX_LANE_WIDTH itself is accepted.
            if (laneWidth > 0 && laneWidth <= AbstractTopology.MAX_LANE_WIDTH)
            {
                var list = new List<ValidationResult>();
                list.Add(ValidationResult.Success);
                return list;
            }
            else
            {
                var list = new List<ValidationResult>();
                list.Add(new ValidationResult("Landwith is not valid"));
                return list;
            }
        }

        public ICollection<ValidationResult> IsVelocityValid(uint velocity)
        {
            // Accepts 1 to 8191; 0 fails just like an out-of-range value.
            if (velocity > 0 && velocity <= 8191)
            {
                var list = new List<ValidationResult>();
                list.Add(ValidationResult.Success);
                return list;
            }
            else
            {
                var list = new List<ValidationResult>();
                list.Add(new ValidationResult("Velocity is not valid"));
                return list;
            }
        }

        public ICollection<ValidationResult> IsDateValid(uint minuteOfYear)
        {
            // Accepts 1 to 527039; 0 fails.
            if (minuteOfYear > 0 && minuteOfYear < 527040)
            {
                var list = new List<ValidationResult>();
                list.Add(ValidationResult.Success);
                return list;
            }
            else
            {
                var list = new List<ValidationResult>();
                list.Add(new ValidationResult("Date is not valid"));
                return list;
            }
        }

        public ICollection<ValidationResult> IsLayerIdValid(uint layerId)
        {
            // Accepts 1 to 99; 0 and 100 fail.
            if (layerId > 0 && layerId < 100)
            {
                var list = new List<ValidationResult>();
                list.Add(ValidationResult.Success);
                return list;
            }
            else
            {
                var list = new List<ValidationResult>();
                list.Add(new ValidationResult("Layer id is not valid"));
                return list;
            }
        }
    }
}

/*
 * Declares validation checks for single values (reference point, lane width, velocity,
 * minute-of-year date, layer id), each returning DataAnnotations validation results.
 */
using J2735.Models;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace J2735.Checks
{
    public interface ICommonCheck
    {
         ICollection<ValidationResult> IsRefPointValid(Position3D position);

         ICollection<ValidationResult> IsLaneWidthValid(ushort laneWidth);

         ICollection<ValidationResult> IsVelocityValid(uint velocity);

         ICollection<ValidationResult> IsDateValid(uint minuteOfYear);

         ICollection<ValidationResult> IsLayerIdValid(uint layerId);

    }
}

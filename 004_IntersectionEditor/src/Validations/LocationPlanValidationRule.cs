/*
 * Validates location-plan fields by name. The base helpers are chained so that the first failing
 * check supplies the message: first non-empty text, then a parseable double, then a range that
 * depends on the field.
 */
using System;
using System.Windows.Controls;

using IntersectionEditor.ViewModels.Data;

namespace IntersectionEditor.Validations
{
    public class LocationPlanValidationRule : AbstractValidationRule
    {
        public override string GetErrorMessage(string fieldName, object fieldValue, object nullValue = null)
        {
            // Filename only has to be non-empty; no file check happens here.
            if (fieldName.Equals("Filename"))
            {
                return CheckNotNullOrEmpty(fieldName, fieldValue);
            }
            // X and Y only need to parse, so negative offsets are allowed.
            if (fieldName.Equals("X") || fieldName.Equals("Y"))
            {
                var errorMsg = CheckNotNullOrEmpty(fieldName, fieldValue); 
                if (errorMsg != null) return errorMsg;
                double value;
                return CheckAndConvertToDouble(fieldName, fieldValue, out value);
            }
            else if (fieldName.Equals("Width") || fieldName.Equals("Height"))
            {
                var errorMsg = CheckNotNullOrEmpty(fieldName, fieldValue);
                if (errorMsg != null) return errorMsg;
                double value;
                errorMsg = CheckAndConvertToDouble(fieldName, fieldValue, out value);
                if (errorMsg != null) return errorMsg;
                // Zero is rejected as well as negatives, so "0" yields "Width must be greater than
                // 0".
                if (value <= 0) return fieldName + " must be greater than 0";
            }
            else if (fieldName.Equals("Rotation"))
            {
                var errorMsg = CheckNotNullOrEmpty(fieldName, fieldValue);
                if (errorMsg != null) return errorMsg;
                double value;
                errorMsg = CheckAndConvertToDouble(fieldName, fieldValue, out value);
                if (errorMsg != null) return errorMsg;
                // Both bounds are inclusive: 360 and -360 pass, while 360.5 fails.
                if (value < -360 || value > 360) return fieldName + " must be between -360 and 360";
            }

            return null;
        }
    }
}

/*
 * Base for WPF binding validation rules that hands each check to one message-producing method and
 * offers shared helpers for emptiness and numeric conversion checks. Validate passes the
 * configured FieldName and the bound value to GetErrorMessage; a null or empty message means
 * valid, and any other text becomes an invalid result carrying that text. Each helper returns null
 * on success and a message on failure, so subclasses chain them by returning the first non-null
 * result.
 */
using System;
using System.Windows.Controls;

using Newtonsoft.Json.Linq;

namespace IntersectionEditor.Validations
{
    public abstract class AbstractValidationRule:ValidationRule
    {
        public virtual string FieldName { get; set; }

        public override ValidationResult Validate(object value, System.Globalization.CultureInfo cultureInfo)
        {
            var result = GetErrorMessage(FieldName, value);
            if (!string.IsNullOrEmpty(result))
                return new ValidationResult(false, result);

            return ValidationResult.ValidResult;
        }

        public abstract string GetErrorMessage(string fieldName, object fieldValue, object nullValue = null);

        /// <summary>
        /// Any value that is not a string counts as empty, because the as-cast yields null; a boxed
        /// number 5 fails here just like null or "".
        /// </summary>
        protected static string CheckNotNullOrEmpty(string fieldName, object fieldValue)
        {
            if (string.IsNullOrEmpty(fieldValue as string))
            {
                return fieldName + " must not be empty";
            }
            return null;
        }

        /// <summary>
        /// Convert.ToByte rejects text that is not a number or lies outside 0 to 255, so "300"
        /// gives "Invalid value: 300" with value set to 0. A null object converts to 0 without
        /// error, so only a preceding emptiness check rejects null.
        /// </summary>
        protected static string CheckAndConvertToByte(string fieldName, object fieldValue, out byte value)
        {
            try
            {
                value = Convert.ToByte(fieldValue);
            }
            catch
            {
                value = 0;
                return string.Format("Invalid value: {0}", fieldValue);
            }
            return null;
        }

        /// <summary>
        /// String input is parsed with the current culture, so the decimal separator that is
        /// accepted depends on the user's settings.
        /// </summary>
        protected static string CheckAndConvertToDouble(string fieldName, object fieldValue, out double value)
        {
            try
            {
                value = Convert.ToDouble(fieldValue);
            }
            catch
            {
                value = 0;
                return string.Format("Invalid value: {0}", fieldValue);
            }
            return null;
        }

        protected static string CheckAndConvertToUShort(string fieldName, object fieldValue, out ushort value)
        {
            try
            {
                value = Convert.ToUInt16(fieldValue);
            }
            catch
            {
                value = 0;
                return string.Format("Invalid value: {0}", fieldValue);
            }
            return null;
        }

        
    }
}

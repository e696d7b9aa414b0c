/*
 * Validates remote-connection fields by name: RemoteLaneID must be a non-empty byte,
 * RemoteIntersectionID a non-empty ushort, and RemoteRegion a ushort when it is not null.
 */
using System;
using System.Windows.Controls;

using IntersectionEditor.ViewModels.Data;

namespace IntersectionEditor.Validations
{
    public class ConnectionValidationRule : AbstractValidationRule
    {
        public override string GetErrorMessage(string fieldName, object fieldValue, object nullValue = null)
        {
            if (fieldName.Equals("RemoteLaneID"))
            {
                var errMsg = CheckNotNullOrEmpty(fieldName, fieldValue);
                if (errMsg != null) return errMsg;
                byte value;
                return CheckAndConvertToByte(fieldName, fieldValue, out value);
            }
            else if (fieldName.Equals("RemoteRegion") && fieldValue != null)
            {
                // A null region skips this branch and counts as valid, but an empty string still
                // reaches the conversion and is reported as invalid.
                ushort value;
                return CheckAndConvertToUShort(fieldName, fieldValue, out value);
            }
            else if(fieldName.Equals("RemoteIntersectionID"))
            {
                var errorMsg = CheckNotNullOrEmpty(fieldName, fieldValue);
                if (errorMsg != null) return errorMsg;
                ushort value;
                return CheckAndConvertToUShort(fieldName, fieldValue, out value);
            }

            // Any other field name is accepted without checks.
            return null;
        }
    }
}

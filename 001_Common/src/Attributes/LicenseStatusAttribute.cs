/*
 * Method-level attribute that tags a method with a LicenseStatusCode, fixed by the constructor and
 * readable through Code.
 */
using Common.Ini;
using System;

namespace Common.Attributes
{
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class LicenseStatusAttribute : Attribute
    {
        public LicenseStatusCode Code
        {
            get;
            private set;
        }

        public LicenseStatusAttribute(LicenseStatusCode code)
        {
            Code = code;
        }
    }
}

/*
 * Looks up display text for an enum value in the resources under a key built with an ErrorType_
 * prefix.
 */
using Common.Properties;
using System;
using System.Resources;
using System.Threading;

namespace Common.Extensions
{
    public static class EnumExtension
    {
        public static string GetDisplayName(this Enum e)
        {
            ResourceManager rm = new ResourceManager(typeof(Resources)); // get the object of ResourceManager
            // Example: FILE_NOT_FOUND becomes file not found, then File Not Found under the
            // current culture's title casing, then FileNotFound, giving ErrorType_FileNotFound; a
            // missing or blank resource returns [[FILE_NOT_FOUND]].
            string pascalCaseName = Thread.CurrentThread.CurrentCulture.TextInfo.ToTitleCase(e.ToString().ToLower().Replace("_", " ")).Replace(" ", "");
            string resourceKey = "ErrorType_" + pascalCaseName;
            string res = rm.GetString(resourceKey);
            return string.IsNullOrWhiteSpace(res) ? string.Format("[[{0}]]", e) : res;
        }
    }
}

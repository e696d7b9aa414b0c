/*
 * Gathers the file name, section headers, keys, syntax marks, date format and text encoding that
 * IniReader and LicenseManager use to read and check a license file.
 */
using System.Text;

namespace Common.Ini
{
    public static class LicenseConstants
    {
        public const string LOCAL_ENHANCEMENT = "localEnhancement";

        //file name
        public const string FILE = "license.ini";

        /// <summary>
        /// IniReader skips lines that start with this mark and treats a line wrapped in the two
        /// bracket marks as a section header.
        /// </summary>
        public const string COMMENT_MARK = ";";
        public const string SECTION_MARK_BEGIN = "[";
        public const string SECTION_MARK_END = "]";

        //http://stackoverflow.com/questions/3075550/how-can-i-get-formats-of-dateformat-using-net-in-c-sharp
        public const string ISO_8601_DATE_FORMAT = "yyyy-MM-dd";

        /// <summary>
        /// Encoding used by IniReader and LoadLicenseFile when no other is given.
        /// </summary>
        public static readonly Encoding ISO_8859_1 = System.Text.Encoding.GetEncoding("ISO8859-1");

        //Sections
        public const string VERSION_SECTION = "[Version]";
        /// <summary>
        /// Section constants carry their brackets so they match stored headers directly; keys like
        /// this one are matched against the trimmed left side of key=value lines.
        /// </summary>
        public const string FACILITY = "Facility";
        public const string CUSTOMER = "Customer";
        public const string LOCATION = "Location";
        public const string DESCRIPTION = "Description";
        public const string VERSION = "Version";
        public const string GENERATOR = "Generator";
        public const string DATE_GENERATED = "DateGenerated";
        public const string EXPIRATION_DATE = "ExpirationDate";

        public const string OPTIONS_SECTION = "[Options]";

        public const string FEATURES_SECTION = "[Features]";
        public const string MAP2X_BASIC_CLIENT = "map2x.basic.client";
        public const string MAP2X_GOOGLE_MAPS = "map2x.google.maps";

        public const string LICENSE_SECTION = "[License]";
        public const string KEY = "Key";
    }
}

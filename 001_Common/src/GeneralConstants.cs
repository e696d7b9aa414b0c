/*
 * Shared constants: a dot, a fallback root location, and the timestamp format for backup license
 * file names.
 */
namespace Common
{
    public static class GeneralConstants
    {
        public const string DOT = ".";

        public const string FALLBACK_LOCATION = @"C:\";

        public const string BACKUP_LICENSE_FILE_DATETIME_FORMAT = "yyyyddM-HHmmss";
    }
}

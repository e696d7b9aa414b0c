/*
 * Builds paths from the location of the assembly holding this code, plus two candidate locations
 * of license.ini: one beside that assembly and one under the configured config folder.
 */
using Common.Config;
using System.IO;
using System.Reflection;

namespace Common.Utilities
{
   public static class ApplicationPathUtility
   {
      public static string GetApplicationPath()
      {
         // The executing assembly is this library's file, which may differ from the started
         // program's.
         return Assembly.GetExecutingAssembly().Location;
      }

      public static string GetApplicationFolder()
      {
         return Path.GetDirectoryName(GetApplicationPath());
      }

      public static string GetLicenseFileInApplicationFolderPath()
      {
         return Path.Combine(GetApplicationFolder(),
                             "license.ini");
      }

      public static string GetLicenseFileInConfigFolderPath()
      {
         return Path.Combine(ConfigConstants.CONFIG_FOLDER,
                             "license.ini");
      }
   }
}

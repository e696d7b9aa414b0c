using System.Diagnostics;
using System.Reflection;

namespace Common.Version
{
   public static class AssemblyVersion
   {
      public static FileVersionInfo GetEntryAssemblyVersion()
      {
         return System.Diagnostics.FileVersionInfo.GetVersionInfo(Assembly.GetEntryAssembly().Location);
      }

      public static string GetEntryAssemblyVersion3()
      {
         FileVersionInfo fileVersion = GetEntryAssemblyVersion();
         return fileVersion.FileMajorPart + "." + fileVersion.FileMinorPart + "." + fileVersion.FileBuildPart;
      }

      public static string GetEntryAssemblyVersion2()
      {
         FileVersionInfo fileVersion = GetEntryAssemblyVersion();
         return fileVersion.FileMajorPart + "." + fileVersion.FileMinorPart;
      }
   }
}

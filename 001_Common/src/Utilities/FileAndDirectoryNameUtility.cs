/*
 * Name checks built on the platform's invalid file-name characters; directory names follow the
 * same rule.
 */
using Common.Validation;
using System.IO;

namespace Common.Utilities
{
   public static class FileAndDirectoryNameUtility
   {
      public static bool IsValidFileName(string fileName)
      {
         char[] invalidFileNameChars = Path.GetInvalidFileNameChars();
         // Null or empty fails, and "a/b" fails because '/' is invalid in a name.
         return !string.IsNullOrEmpty(fileName) && fileName.IndexOfAny(invalidFileNameChars) < 0;
      }

      public static bool IsValidDirectoryName(string directoryName)
      {
         return IsValidFileName(directoryName);
      }

      public static bool IsValidFileNameWithPrintableAsciiCharactersOnly(string fileName)
      {
         // Also requires every character to lie between space and tilde.
         return IsValidFileName(fileName) && StringValidation.ContainPrintableAsciiCharactersOnly(fileName);
      }
   }
}

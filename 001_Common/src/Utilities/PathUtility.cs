/*
 * Path checks that reject invalid path characters and can also require every segment after the
 * root to pass the directory-name rule.
 */
using Common.Validation;
using System.IO;
using System.Linq;

namespace Common.Utilities
{
   public static class PathUtility
   {
      public static bool IsValidPath(string path)
      {
         char[] invalidPathChars = Path.GetInvalidPathChars();
         return !string.IsNullOrEmpty(path) && path.IndexOfAny(invalidPathChars) < 0;
      }

      public static bool IsValidPathWithValidDirectoryNames(string path)
      {
         if (!IsValidPath(path))
         {
            return false;
         }

         var root = Path.GetPathRoot(path);
         // The root is removed so "C:\" passes. "C:\data\" becomes "data\", which splits into
         // "data" and an empty segment, and the empty segment fails.
         var theRestPath = string.IsNullOrEmpty(root) ? path : path.Replace(root, string.Empty);
         return theRestPath.Split(Path.DirectorySeparatorChar).All(FileAndDirectoryNameUtility.IsValidDirectoryName);
      }
   }
}

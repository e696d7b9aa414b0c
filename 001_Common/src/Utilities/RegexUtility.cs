/*
 * Splits camel case into words, so "MaxSpeedLimit" becomes "Max Speed Limit"; text without any
 * capital-plus-lowercase run, such as "ID", is returned unchanged.
 */
using System.Linq;
using System.Text.RegularExpressions;

namespace Common.Utilities
{
   public static class RegexUtility
   {
      public static string ConvertCamelString(string camel)
      {
         var splitString = Regex.Matches(camel, "([A-Z][a-z]+)").Cast<Match>().Select(m => m.Value);
         return splitString.Any() ? string.Join(" ", splitString) : camel;
      }
   }
}

/*
 * Singleton that looks up localized text in the project's resources by key under
 * Resources.Culture. When the entry is missing or blank, it falls back to the key itself and logs
 * a warning. The lambda overload uses a property's name as the key.
 */
using System;
using System.Linq.Expressions;
using System.Reflection;

namespace Common.Utilities
{
   public sealed class Translator
   {
      /// <summary>
      /// The runtime runs this static constructor once, before Instance is first used.
      /// </summary>
      static Translator()
      {
         Instance = new Translator();
      }
      private Translator() { } //to forbid instantiate by outside

      public static Translator Instance { get; private set; }

      public string GetText(string key)
      {
         var translated = Common.Properties.Resources.ResourceManager.GetString(key,
                                                                  Common.Properties.Resources.Culture);
         // Whitespace-only text counts as missing, so key "Save" with no entry returns "Save"; the
         // warning is skipped when no logger exists.
         if (translated is null || "".Equals(translated.Trim()))
         {
            translated = key;
            Logger.GetLog()?.WarnFormat("No translated text for {0}",
                                  key);
         }

         return translated;
      }

      public string GetText(Expression<Func<object>> Property)
      {
         MemberExpression memberExpr;
         if (Property.Body is UnaryExpression)
         {
            var expression = Property.Body as UnaryExpression;
            memberExpr = expression.Operand as MemberExpression;
         }
         else
         {
            memberExpr = Property.Body as MemberExpression;
         }

         var propertyInfo = memberExpr.Member as PropertyInfo;
         return GetText(propertyInfo.Name);
      }
   }
}

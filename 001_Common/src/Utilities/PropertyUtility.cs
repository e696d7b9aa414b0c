/*
 * Reflection helpers. One reads a property name from a lambda such as () => item.Name. The other
 * walks from a type through its property types and base types, storing each reached type's public
 * properties in the caller's dictionary.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Reflection;
using System.Xml.Serialization;

namespace Common.Utilities
{
   public class PropertyUtility
   {
      private static ConcurrentDictionary<Type, HashSet<Tuple<Type, PropertyInfo>>> propertyDict = new ConcurrentDictionary<Type, HashSet<Tuple<Type, PropertyInfo>>>();
      private static readonly Lazy<PropertyUtility> lazy = new Lazy<PropertyUtility>(() => new PropertyUtility());

      private PropertyUtility()
      {
      }

      public static PropertyUtility Instance
      {
         get
         {
            return lazy.Value;
         }
      }

      public static string GetPropertyName(Expression<Func<object>> property)
      {
         MemberExpression memberExpr;
         // Value-type properties are boxed, so the body is a Convert node wrapping the member
         // access.
         if (property.Body is UnaryExpression)
         {
            var expression = property.Body as UnaryExpression;
            memberExpr = expression.Operand as MemberExpression;
         }
         else
         {
            memberExpr = property.Body as MemberExpression;
         }

         var propertyInfo = memberExpr.Member as PropertyInfo;
         return propertyInfo.Name;
      }

      public static void GetRecursiveProperties(Type rootType, Dictionary<Type, PropertyInfo[]> propDict)
      {
         if (rootType is null || propDict is null) return;
         // The dictionary doubles as the visited set, so self-referencing or cyclic types end the
         // walk.
         if (propDict.ContainsKey(rootType)) return;

         PropertyInfo[] properties = rootType.GetProperties();
         propDict.Add(rootType, properties);

         foreach (var property in properties)
         {
            // Arrays recurse into their element type, so Item[] leads to Item; other types,
            // including generic lists, are walked as they are.
            var type = property.PropertyType.GetElementType() ?? property.PropertyType;
            if (type == typeof(object))
            {
               // Properties typed object are followed only through the types named in their
               // XmlElement attributes.
               foreach (XmlElementAttribute i in property.GetCustomAttributes(typeof(XmlElementAttribute)))
               {
                  GetRecursiveProperties(i.Type, propDict);
               }
            }
            else
            {
               GetRecursiveProperties(type, propDict);
            }
         }

         // Climbs the base type chain; object's null base type ends it.
         GetRecursiveProperties(rootType.BaseType, propDict);
      }
   }
}

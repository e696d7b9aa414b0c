/*
 * Maps every ObjectTypeGroup value to the ObjectType list declared on it through MemberAttribute,
 * and lets any enum value read an attribute placed on its own declaration.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Collections.Generic;
using System.Reflection;
using System.Xml.Serialization;

namespace J2735.Models
{
    public static class EnumUtils
    {
        public static readonly ReadOnlyDictionary<ObjectTypeGroup, ReadOnlyCollection<ObjectType>> ObjectGroupDictionary =
            new ReadOnlyDictionary<ObjectTypeGroup, ReadOnlyCollection<ObjectType>>(
                Enum.GetValues(typeof(ObjectTypeGroup)).Cast<ObjectTypeGroup>().ToDictionary(
                enumValue =>  enumValue, 
                enumValue => {
                    // A group without MemberAttribute maps to an empty list, so every group has an
                    // entry.
                    var attr = enumValue.GetAttribute<MemberAttribute>();
                    return attr != null ? attr.ObjectTypes.ToList() : new List<ObjectType>(); 
                    }).ToDictionary(k => k.Key, v => v.Value.AsReadOnly()));

        /// <summary>
        /// Finds the enum member's field by its name; a value with no named member makes GetName
        /// return null, and GetField then throws.
        /// </summary>
        public static TAttribute GetAttribute<TAttribute>(this Enum value)
            where TAttribute : Attribute
        {
            var type = value.GetType();
            var name = Enum.GetName(type, value);
            return type.GetField(name)
                .GetCustomAttribute<TAttribute>();
        }
    }
}

/*
 * Attribute that tags a member with a set of ObjectType values.
 */
using System;

namespace J2735.Models
{
    public class MemberAttribute : Attribute
    {
        public ObjectType[] ObjectTypes { get; set; }

        /// <summary>
        /// With params, an attribute written without arguments stores an empty array.
        /// </summary>
        public MemberAttribute(params ObjectType[] objectTypes)
        {
            ObjectTypes = objectTypes;
        }
    }
}

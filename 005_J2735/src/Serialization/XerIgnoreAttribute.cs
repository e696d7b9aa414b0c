/*
 * Marks members that CreateXerSerializer hides through XmlAttributeOverrides, so they appear in
 * plain XML but not in XER output.
 */
using System;
using System.Xml.Serialization;

namespace J2735.Serialization
{
    [AttributeUsage(
        AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Parameter | AttributeTargets.ReturnValue,
        AllowMultiple = false)]
    public class XerIgnoreAttribute : Attribute
    {
    }
}

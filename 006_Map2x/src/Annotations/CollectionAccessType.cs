/*
 * Combinable flags that describe whether code reads a collection, changes it, or both.
 */
namespace Map2x.Annotations
{
    using System;

    [Flags]
    public enum CollectionAccessType
    {
        None = 0,
        Read = 1,
        ModifyExistingContent = 2,
        /// <summary>
        /// Value 6: the ModifyExistingContent bit (2) plus bit 4, so testing for
        /// ModifyExistingContent also matches this value.
        /// </summary>
        UpdatedContent = ModifyExistingContent | 4
    }
}

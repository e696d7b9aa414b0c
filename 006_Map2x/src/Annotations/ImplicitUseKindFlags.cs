/*
 * Combinable flags naming the kinds of implicit use a member can have.
 */
namespace Map2x.Annotations
{
    using System;

    [Flags]
    public enum ImplicitUseKindFlags
    {
        /// <summary>
        /// Equals 7, the union of Access, Assign and InstantiatedWithFixedConstructorSignature; the
        /// value 8 flag is left out.
        /// </summary>
        Default = Access | Assign | InstantiatedWithFixedConstructorSignature,

        Access = 1,

        Assign = 2,

        InstantiatedWithFixedConstructorSignature = 4,

        InstantiatedNoFixedConstructorSignature = 8,
    }
}

/*
 * Flags for whether implicit use applies to a target, to its members, or to both (WithMembers is
 * 3).
 */
namespace Map2x.Annotations
{
    using System;

    [Flags]
    public enum ImplicitUseTargetFlags
    {
        Default = Itself,

        Itself = 1,

        Members = 2,

        WithMembers = Itself | Members,
    }
}

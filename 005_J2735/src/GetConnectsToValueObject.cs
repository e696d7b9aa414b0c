/*
 * Plain data holder pairing two settable strings, with no logic of its own.
 */
namespace J2735
{
    public class GetConnectsToValueObject
    {
        public string ConnectsTo { get; set; }
        public string Value { get; set; }
    }
}

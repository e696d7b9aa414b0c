/*
 * Description attribute that treats its constructor text as a key: each read of Description asks
 * Translator for that key and returns the key unchanged when the translation is null or blank.
 */
using Common.Utilities;
using System.ComponentModel;

namespace Common.Attributes
{
    public sealed class DisplayDescriptionAttribute : DescriptionAttribute
    {
        public DisplayDescriptionAttribute(string textKey) : base(textKey)
        {
        }

        public override string Description
        {
            get
            {
                string loc = Translator.Instance.GetText(DescriptionValue);

                if (string.IsNullOrWhiteSpace(loc))
                {
                    loc = DescriptionValue;
                }
                return loc;
            }
        }
    }
}

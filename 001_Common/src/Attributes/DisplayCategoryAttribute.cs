/*
 * Category attribute whose display text comes from Translator using the category key, falling back
 * to the key itself when the translation is null, empty or whitespace.
 */
using Common.Utilities;
using System.ComponentModel;

namespace Common.Attributes
{
    public sealed class DisplayCategoryAttribute : CategoryAttribute
    {
        public DisplayCategoryAttribute(string textKey) : base(textKey)
        {
        }

        protected override string GetLocalizedString(string value)
        {
            string loc = Translator.Instance.GetText(Category);

            if (string.IsNullOrWhiteSpace(loc))
            {
                loc = Category;
            }
            return loc;
        }
    }
}

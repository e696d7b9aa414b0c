/*
 * Display-name attribute whose constructor text is a Translator key; DisplayName is translated
 * again on every read and falls back to the key when the result is null or only whitespace.
 */
using Common.Utilities;
using System.ComponentModel;

namespace Common.Attributes
{
    public sealed class LocalizedDisplayNameAttribute : DisplayNameAttribute
    {
        public LocalizedDisplayNameAttribute(string textKey) : base(textKey)
        {
        }

        public override string DisplayName
        {
            get
            {
                string dispName = Translator.Instance.GetText(base.DisplayName);
                if (dispName == null || dispName.Trim() == "")
                {
                    dispName = base.DisplayName;
                }
                return dispName;
            }
        }
    }
}

/*
 * Generic base for a piece of line text with a typed text run. It holds the text and the options,
 * reports Length as the text length, and leaves measuring, splitting and cloning to subclasses.
 * Assigning TextRunProperties overrides the format map's defaults and calls ResetTextRun, so a
 * cached run is rebuilt with the new brush.
 */
namespace DevExpress.Xpf.CodeView.Formatters {
    public abstract class FormattedSpan<T> : IFormattedSpan<T> {
        private ITextRunProperties textRunProps;

        protected abstract void ResetTextRun();

        public FormattedSpan(string text, IDocumentOptions options)
        {
            Text = text;
            Options = options;
        }

        public abstract double Height { get; }
        public abstract double Width { get; }
        public abstract T TextRun { get; }
        public IDocumentOptions Options { get; private set; }
        public string Text { get; protected set; }
        public int Length { get { return Text.Length; } }
        public virtual ITextRunProperties TextRunProperties {
            get {
                // With no override, the format map's DefaultProps apply. Setting null restores
                // that fallback.
                return textRunProps ?? Options.FormatMap.DefaultProps;
            }
            set {
                textRunProps = value;
                ResetTextRun();
            }
        }
        public virtual bool IsSolid { get { return false; } }
        public abstract IFormattedSpan GetLeftPart(int offset);
        public abstract IFormattedSpan GetRightPart(int offset);
        public abstract IFormattedSpan Clone(string text);
        public override string ToString() {
            return Text.SpecChars();
        }
    }
}

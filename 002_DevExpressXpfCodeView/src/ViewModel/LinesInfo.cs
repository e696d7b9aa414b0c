/*
 * Measures a document once, when constructed, into total height and width plus average line height
 * and character width; the values never change afterwards.
 */
namespace DevExpress.Xpf.CodeView.ViewModel
{
    public class LinesInfo
    {
        double height = 0;
        double width = 0;
        double avgLineHeight = 0;
        double avgCharWidth = 0;

        void MeasureLines()
        {
            // A missing document, a missing line list or an empty line list leaves every metric at
            // zero.
            if(Document == null || Document.Lines == null || Document.Lines.Count == 0) {
                this.height = 0;
                this.avgLineHeight = 0;
                this.avgCharWidth = 0;
                this.width = 0;
                return;
            }
            var lines = this.Document.Lines;
            this.avgLineHeight = this.Document.Options.LineHeight;
            // Each line counts at the options' line height, so a line height of 16 over 100 lines
            // gives a Height of 1600.
            this.height = this.avgLineHeight * lines.Count;

            var maxLine = lines.MaxLenLine;
            this.width = maxLine.Width;
            // Width comes from the line that MaxLenLine returns. A Width of 420 over 60 characters
            // gives 7, and a zero-length line gives 0 instead of dividing.
            this.avgCharWidth = maxLine.Length > 0 ? this.width / maxLine.Length : 0;
        }

        public LinesInfo(IDocument document)
        {
            this.Document = document;
            this.MeasureLines();
        }

        public IDocument Document { get; private set; }
        public double Height { get { return this.height; } }
        public double Width { get { return this.width; } }
        public double AvgLineHeight { get { return this.avgLineHeight; } }
        public double AvgCharWidth { get { return this.avgCharWidth; } }
    }
}

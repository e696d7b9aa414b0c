/*
 * Turns any content into a document and breaks it into formatted lines and spans. GetDocument
 * wraps the content and options in a Document that uses this formatter. GetLines converts the
 * content to a string and yields one FormattedTextLine per line span; each line refers back to the
 * shared string. When the last line ends with an end-of-line, GetLines yields an extra empty line.
 * GetSpans tokenizes one line into tab, return and plain text spans. It keeps a running column so
 * each tab can expand correctly.
 */
using DevExpress.Xpf.CodeView.Documents;
using System.Collections.Generic;

namespace DevExpress.Xpf.CodeView.Formatters {
    public sealed class DefaultFormatter : IDocumentFormatter 
    {
        public IDocument GetDocument(object content, IDocumentOptions options)
        {
            return new Document(content, options, this);
        }

        public IDocument GetDocument(IDocument document)
        {
            return document;
        }

        public IEnumerable<IFormattedLine> GetLines(IDocument document)
        {
            // Null content still produces exactly one empty line, so a view always has at least
            // one line to show.
            if (document.Content == null)
                yield return new FormattedTextLine(document);
            else {
                var contentStr = document.Content as string;
                // Content that is not a string is shown through its ToString text.
                if (contentStr == null)
                    contentStr = document.Content.ToString();

                var spans = contentStr.SplitLines();
                bool EndsWithEOL=true;
                foreach (var lineSpan in spans) {
                    yield return new FormattedTextLine(lineSpan.Span, contentStr, lineSpan.HasTabs, document);
                    // This is overwritten on every pass, so only the last line decides the
                    // trailing empty line. Because it starts as true, content for which SplitLines
                    // yields no spans still ends with one empty line.
                    EndsWithEOL = contentStr.EndsWithEOL(lineSpan.Span);
                }
                if (EndsWithEOL)
                    yield return new FormattedTextLine(document);
            }
        }

        public IEnumerable<IFormattedSpan> GetSpans(IFormattedLine line)
        {
            var textLine = (FormattedTextLine)line;
            // Column reached so far, counted after tab expansion. Each tab span gets it so it can
            // work out how many spaces reach the next tab stop.
            int tabOffset = 0;
            foreach (var text in textLine.Text.GetTokens()) {
                if (text.IsTab()) {
                    var tabSpan = new FormattedTabSpan(text, tabOffset, textLine.Options);
                    // A tab advances the column by its expanded length, not by its one character.
                    tabOffset += tabSpan.UntabifiedText.Length;
                    yield return tabSpan;
                }
                else
                    if (text.IsReturn()) {
                        tabOffset += text.Length;
                        yield return new FormattedReturnSpan(text, textLine.Options);
                    }
                else {
                    tabOffset += text.Length;
                    yield return new FormattedTextSpan(text, textLine.Options);
                }
            }
        }

        public bool Supports(object content)
        {
            return true;
        }
    }
}

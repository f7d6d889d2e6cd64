/*
 * Reports true only when a name equals a fixed value and the current paragraph exists, has empty
 * text and holds no items.
 */
using System;

internal partial class ParagraphLayouter : RendererBase, IDisposable
{
    internal WelriTec.Documents.Paragraph CurrentParagraph;

    internal bool MatchesEmptyBookmark(string name)
    {
        if (name != WelriTec.BookmarkStart.b("", 0))
        {
            return false;
        }
        // A null paragraph yields false instead of throwing.
        if (this.CurrentParagraph == null)
        {
            return false;
        }
        if (this.CurrentParagraph.Text != "")
        {
            return false;
        }
        // Empty text alone is not enough, because any item makes the result false.
        return this.CurrentParagraph.Items.Count == 0;
    }
}

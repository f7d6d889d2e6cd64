// Written from its callers (DocumentConverter.27, the .doc main-text reader): the position iterators it attaches to the document's tables and steps along the text (PageIterator: Attach, GetCurrentIndex, MoveTo).
internal partial class DocumentConverter
{
    private readonly PageIterator ShadingTracker;
    private readonly PageIterator HighlightTracker;
    private readonly PageIterator BoldTracker;
    private readonly PageIterator ItalicTracker;
    private readonly PageIterator UnderlineTracker;
    private readonly PageIterator StrikeTracker;
    private readonly PageIterator HiddenTracker;
    private readonly PageIterator CapsTracker;
    private readonly PageIterator SizeTracker;
}

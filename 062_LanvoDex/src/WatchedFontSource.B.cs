// The source accessors of the two watched-font wrappers (015 ObservedPdfFont over a PdfFont2, CacheWrapper over a
// DocumentFont), which GetSourceState returns: the wrapped font, set by the constructor through SetSource.
internal partial class ObservedPdfFont
{
    private ITextRun EnsureSource()
    {
        return source;
    }
}

internal partial class CacheWrapper
{
    private ITextRun LoadSource()
    {
        return source;
    }
}

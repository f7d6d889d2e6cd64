/// <summary>
/// Answers page-count questions by asking the decoder for its page count on every call, and
/// HasMultiplePages means at least two pages.
/// </summary>
internal class PageCountGuard
{
    private IGradientStyle decoder;

    public PageCountGuard(IGradientStyle decoder)
    {
        this.decoder = decoder;
    }

    public bool HasPages()
    {
        return this.decoder.GetPageCount() > 0;
    }

    public bool HasMultiplePages()
    {
        return this.HasPagesAtLeast(2);
    }

    public bool HasPagesAtLeast(int minimumRequiredPageCount)
    {
        return this.decoder.GetPageCount() >= minimumRequiredPageCount;
    }
}

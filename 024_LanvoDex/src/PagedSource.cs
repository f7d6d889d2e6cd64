/// <summary>
/// Stores the flag, value array and count in fields inherited from EncoderBase.
/// </summary>
internal class PagedSource : EncoderBase
{
    public PagedSource(EncoderSource source, bool flag, int[] values, int count)
        : base(source)
    {
        this.lpp = flag;
        this.lpr = values;
        this.lpq = count;
    }
}

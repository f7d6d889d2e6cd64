/// <summary>
/// Holds two settable ints, Offset and Limit, plus a MetafileRenderingOptions instance exposed as
/// Stack, whose setter substitutes a fresh instance for null, so Stack never returns null.
/// </summary>
internal class ReaderState : ReaderBase
{
    private int offset;

    private int limit;

    private MetafileRenderingOptions stack = new MetafileRenderingOptions();

    public ReaderState()
    {
    }

    public int Offset
    {
        get { return this.offset; }
        set { this.offset = value; }
    }

    public int Limit
    {
        get { return this.limit; }
        set { this.limit = value; }
    }

    public MetafileRenderingOptions Stack
    {
        get { return this.stack; }
        set { this.stack = (value == null) ? new MetafileRenderingOptions() : value; }
    }
}

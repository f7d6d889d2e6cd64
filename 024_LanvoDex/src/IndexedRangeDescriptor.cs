internal partial class IndexedRangeDescriptor:GlyphTableBase
{
    /// <summary>
    /// Stores the flag, the array reference and the integer, unchanged.
    /// </summary>
    public IndexedRangeDescriptor(DecodeContext context, bool flag, int[] values, int value) : base(context)
    {
        this.pls = flag;
        this.plu = values;
        this.plt = value;
    }
}

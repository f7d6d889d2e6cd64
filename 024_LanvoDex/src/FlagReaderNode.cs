internal partial class FlagReaderNode : FlagTableBase
{
    public FlagReaderNode(LayoutContext context, bool enabled, int[] values, int offset)
        : base(context)
    {
        // The values array reference is stored as passed, so later changes to the caller's array
        // are seen through pke.
        pkc = enabled;
        pke = values;
        pkd = offset;
    }
}

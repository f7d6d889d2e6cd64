internal partial class OffsetGroup : DecoderBase
{
    public
    OffsetGroup(DecodeContext context, bool flag, int[] offsets, int count)
        : base(context)
    {
        ozf = flag;
        // The offsets array is stored by reference, not copied, so later changes the caller makes
        // to it stay visible here.
        ozh = offsets;
        ozg = count;
    }
}

internal partial class ColorMapFilter : RegionSegmentBase
{
    /// <summary>
    /// The array is stored by reference, so later caller edits show through.
    /// </summary>
    public ColorMapFilter(Jbig2Decoder decoder, bool flag, int[] values, int count) : base(decoder)
    {
        owz = flag;
        oxb = values;
        oxa = count;
    }

}

internal partial class SampleFilter : RegionDecoderBase {
    /// <summary>
    /// Keeps the given array itself, not a copy; count is not checked against its length.
    /// </summary>
    public SampleFilter(DecodingContext context, bool enabled, int[] values, int count) : base(context) {
        pac = enabled;
        pae = values;
        pad = count;
    }
}

internal partial class BitmapScanState : PlacerBase
{
    /// <summary>
    /// Keeps the flag, the count and a reference to the caller's values array.
    /// </summary>
    public BitmapScanState(DecodeContext context, bool flag, int[] values, int count)
        : base(context)
    {
        oxl = flag;
        oxn = values;
        oxm = count;
    }
}

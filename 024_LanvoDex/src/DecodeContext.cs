internal partial class DecodeContext : ContextBase
{
    /// <summary>
    /// The values array is kept by reference, so later changes the caller makes to it stay visible
    /// here.
    /// </summary>
    public DecodeContext(Context context, bool enabled, int[] values, int count)
        : base(context)
    {
        this.enabled = enabled;
        this.values = values;
        this.count = count;
    }
}

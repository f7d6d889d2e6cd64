internal partial class ColorRegionState : ContextBase
{
    /// <summary>
    /// The array reference is kept as given, and count is stored apart from values.Length.
    /// </summary>
    public ColorRegionState(DecodeContext context, bool enabled, int[] values, int count)
        : base(context)
    {
        this.pml = enabled;
        this.pmn = values;
        this.pmm = count;
    }
}

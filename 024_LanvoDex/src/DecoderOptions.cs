internal partial class DecoderOptions : DecoderBase
{
    /// <summary>
    /// Stores the arguments as given; the values array is kept by reference.
    /// </summary>
    public DecoderOptions(ExecutionContext context, bool enabled, int[] values, int mode)
        : base(context)
    {
        this.enabled = enabled;
        this.values = values;
        this.mode = mode;
    }
}

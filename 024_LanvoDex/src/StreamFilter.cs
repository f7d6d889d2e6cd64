internal partial class StreamFilter : ImageWriterBase
{
    /// <summary>
    /// Stores the flag, the parameter array reference and the mode as given, without validation.
    /// </summary>
    public StreamFilter(DecodeContext context, bool enabled, int[] parameterValues, int filterMode) : base(context)
    {
        isEnabled = enabled;
        parameters = parameterValues;
        mode = filterMode;
    }
}

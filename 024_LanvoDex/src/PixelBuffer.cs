internal partial class PixelBuffer : DecoderBase
{
	/// <summary>
	/// Stores enabled, values and count exactly as given, without validation.
	/// </summary>
	public PixelBuffer(ExecutionContext context, bool enabled, int[] values, int count) : base(context)
	{
		this.pge = enabled;
		this.pgg = values;
		this.pgf = count;
	}
}

internal partial class DecodeParams : FilterBase
{
	/// <summary>
	/// Stores the flag, array and count as given, without validation.
	/// </summary>
	public DecodeParams(DecoderContext context, bool enabled, int[] values, int count) : base(context)
	{
		qsk = enabled;
		qsm = values;
		qsl = count;
	}
}

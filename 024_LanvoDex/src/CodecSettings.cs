internal partial class CodecSettings : CodecBase
{
	/// <summary>
	/// Stores the arguments in kct, kcv and kcu; the values array is kept by reference.
	/// </summary>
	public CodecSettings(BuildContext context, bool enabled, int[] values, int count) : base(context)
	{
		this.kct = enabled;
		this.kcv = values;
		this.kcu = count;
	}
}

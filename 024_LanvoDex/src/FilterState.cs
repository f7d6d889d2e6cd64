internal partial class FilterState : ProcessBase
{
	/// <summary>
	/// Stores the flag, value array and count directly; the array is kept by reference.
	/// </summary>
	public FilterState(DecodeContext context, bool enabled, int[] values, int count)
		: base(context)
	{
		this.qcs = enabled;
		this.qcu = values;
		this.qct = count;
	}
}

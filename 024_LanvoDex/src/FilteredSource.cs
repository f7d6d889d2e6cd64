internal partial class FilteredSource : BitmapGeneratorBase
{
	/// <summary>
	/// Keeps the flag, the values array and the count as given.
	/// </summary>
	public FilteredSource(DecodeContext context, bool flag, int[] values, int count) : base(context)
	{
		pdb=flag;
		pdd=values;
		pdc=count;
	}
}

internal partial class StripDecoder : CodeTableBase
{
	/// <summary>
	/// Keeps the values array itself, so later changes to it are seen here.
	/// </summary>
	public StripDecoder(DecodeContext context, bool flag, int[] values, int count)
		: base(context)
	{
		phz = flag;
		pic = values;
		pia = count;
	}
}

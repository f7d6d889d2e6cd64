/// <summary>
/// Keeps a filter's enabled flag, value array and count, read through the base reader.
/// </summary>
internal class FilterParameters : FilterBase
{
	public FilterParameters(DocumentReader                 reader,
				   bool                           enabled,
				   int[]                          values,
				   int                            count)		: base(reader)
	{
		pza = enabled;
		// The caller's array is stored by reference, so later changes to it show here.
		pzc = values;
		pzb = count;
	}
}

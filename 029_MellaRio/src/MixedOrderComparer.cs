/// <summary>
/// Orders boxed doubles or strings, ascending or descending, fixed at construction. Descending
/// order swaps the arguments. Values of the wrong type or null make the casts or CompareTo throw.
/// </summary>
internal class MixedOrderComparer : System.Collections.IComparer
{
	private bool ascending;

	private bool numeric;

	internal MixedOrderComparer(bool ascending, bool numeric)
	{
		this.ascending = ascending;
		this.numeric = numeric;
	}

	public int Compare(object x, object y)
	{
		if (ascending && numeric)
		{
			double d = (double)x;
			return d.CompareTo((double)y);
		}
		if (ascending)
		{
			return ((string)x).CompareTo((string)y);
		}
		if (numeric)
		{
			double d = (double)y;
			return d.CompareTo((double)x);
		}
		return ((string)y).CompareTo((string)x);
	}
}

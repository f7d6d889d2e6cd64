/*
 * Orders Segment objects ascending by their ajsc() value, by subtraction.
 */
using System.Collections;

internal partial class SortKeyComparer : IComparer
{
	int IComparer.Compare(object x, object y)
	{
		int left = ((Segment)x).ajsc();
		int right = ((Segment)y).ajsc();
		return left - right;
	}

	public SortKeyComparer()
	{
	}
}

/*
 * Orders ColumnRange items ascending by start, then by end. It returns only -1, 0 or 1, and 0 only
 * when both bounds match.
 */
using System.Collections;

internal class SortableItemComparer : IComparer
{
	public int Compare(object x, object y)
	{
		ColumnRange first = (ColumnRange)x;
		ColumnRange second = (ColumnRange)y;
		int result;
		if (first.GetStart() == second.GetStart())
		{
			if (first.GetEnd() == second.GetEnd())
			{
				result = 0;
			}
			else
			{
				result = (first.GetEnd() > second.GetEnd()) ? 1 : -1;
			}
		}
		else
		{
			result = (first.GetStart() > second.GetStart()) ? 1 : -1;
		}
		return result;
	}
}

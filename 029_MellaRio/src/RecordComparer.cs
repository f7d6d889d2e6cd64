/*
 * Orders Cell3 objects by row and then by column, both ascending, for use as an IComparer; cells
 * at the same position compare equal.
 */
using System;

internal class RecordComparer : System.Collections.IComparer
{
	public int Compare(Object x, Object y)
	{
		Cell3 first, second;
		first = (Cell3)x;
		second = (Cell3)y;
		if (first.GetRow() > second.GetRow())
		{
			return 1;
		}
		if (first.GetRow() != second.GetRow())
		{
			return -1;
		}
		if (first.GetColumn() < second.GetColumn())
		{
			return -1;
		}
		if (first.GetColumn() > second.GetColumn())
		{
			return 1;
		}
		return 0;
	}
}

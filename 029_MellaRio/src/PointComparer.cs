/*
 * CompareBounds orders RangeBounds by FirstX, then by FirstY, returning -1, 0 or 1, and ignores
 * LastX and LastY.
 */
using System.Collections;


class PointComparer : IComparer
{
	public int Compare(object x, object y)
	{
		return 0;
	}

	public int CompareBounds(RangeBounds x, RangeBounds y)
	{
		if (x.FirstX < y.FirstX)
		{
			return -1;
		}
		if (x.FirstX != y.FirstX)
		{
			return 1;
		}
		if (x.FirstY < y.FirstY)
		{
			return -1;
		}
		if (x.FirstY != y.FirstY)
		{
			return 1;
		}
		return 0;
	}
}

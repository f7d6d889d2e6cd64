/*
 * Orders PageView objects for non-generic sorting, by GetPosition ascending and then by
 * IndexInSheet, returning 0 only when both tie.
 */
using System.Collections;

internal class LayoutComparer : IComparer
{
	public int Compare(object A_0, object A_1)
	{
		PageView first = (PageView)A_0;
		PageView second = (PageView)A_1;
		if (first.GetPosition() < second.GetPosition())
		{
			return -1;
		}
		if (first.GetPosition() > second.GetPosition())
		{
			return 1;
		}
		if (first.IndexInSheet() < second.IndexInSheet())
		{
			return -1;
		}
		if (first.IndexInSheet() > second.IndexInSheet())
		{
			return 1;
		}
		return 0;
	}
}

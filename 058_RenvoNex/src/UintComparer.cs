/*
 * Orders uint values ascending and returns only -1, 0 or 1.
 */
using System.Collections.Generic;
internal class UintComparer : IComparer<uint>
{
	public static IComparer<uint> Create()
	{
		return new UintComparer();
	}
	public int Compare(uint x, uint y)
	{
		if (x < y)
		{
			return -1;
		}
		if (x > y)
		{
			return 1;
		}
		return 0;
	}
}

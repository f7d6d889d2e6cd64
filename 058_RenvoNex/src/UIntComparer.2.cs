/*
 * Compares unsigned integers in ascending order; GetInstance returns a new comparer on each call.
 */
using System.Collections.Generic;

internal class UIntComparer : IComparer<uint>
{
	public static IComparer<uint> GetInstance()
	{
		return new UIntComparer();
	}

	public int Compare(uint x, uint y)
	{
		if (x > y)
		{
			return 1;
		}
		if (x < y)
		{
			return -1;
		}
		return 0;
	}
}

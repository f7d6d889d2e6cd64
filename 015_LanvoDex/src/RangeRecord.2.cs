/*
 * Holds a Key with Min and Max, ordered by Key; IsInRange is true only when all three are zero.
 */
using System;

internal struct RangeRecord : IComparable
{
	public int Key;

	public int Min;

	public int Max;

	public bool IsInRange()
	{
		if (Key == Min && Min == Max)
		{
			return Max == 0;
		}
		return false;
	}

	public int CompareTo(object A_0)
	{
		RangeRecord other = (RangeRecord)A_0;
		return Key - other.Key;
	}
}

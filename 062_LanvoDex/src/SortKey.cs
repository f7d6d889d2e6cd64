/*
 * Three-level key ordered by Primary alone, by subtraction; IsZero holds only when all three
 * levels are 0.
 */
using System;

internal struct SortKey : IComparable
{
	public int Primary;

	public int Secondary;

	public int Tertiary;

	public bool IsZero()
	{
		return Primary == Secondary && Secondary == Tertiary && Tertiary == 0;
	}

	public int CompareTo(object obj)
	{
		return Primary - ((SortKey)obj).Primary;
	}
}

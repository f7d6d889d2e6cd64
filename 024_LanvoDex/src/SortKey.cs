/*
 * A value key of three ints that orders by Primary alone. HasEqualKeys is true only when all three
 * are zero.
 */
using System;

internal struct SortKey : IComparable
{
	public int Primary;

	public int Secondary;

	public int Tertiary;

	public bool HasEqualKeys()
	{
		return this.Primary == this.Secondary && this.Secondary == this.Tertiary && this.Tertiary == 0;
	}

	public int CompareTo(object obj)
	{
		// obj must be a boxed SortKey, since the unboxing cast throws for anything else, null
		// included. E.g. Primary 5 against 3 returns 2, so this key sorts after the other.
		SortKey other = (SortKey)obj;
		return this.Primary - other.Primary;
	}
}

/*
 * Stores IntPair entries in order; IndexOfKey scans linearly, returning the first matching entry's
 * Second, or -1.
 */
using System.Collections;

internal class KeyedItemList : ArrayList
{
	internal int IndexOfKey(int key)
	{
		for (int num = 0; num < base.Count; num++)
		{
			if (this[num].First == key)
			{
				return this[num].Second;
			}
		}
		return -1;
	}

	public new IntPair this[int index]
	{
		get
		{
			return base[index] as IntPair;
		}
		set
		{
			base[index] = value;
		}
	}
}

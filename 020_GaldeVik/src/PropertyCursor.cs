/*
 * Counts how often each key is seen and reports the most frequent one. Tally and Accumulate raise
 * a key's count and mark the result stale, and Enumerate rescans the counts only when stale,
 * caching the winner and its count for Count.
 */
using System.Collections.Generic;
using System.Collections;

internal class PropertyCursor
{
	private bool dirty;

	private object best;

	private KeyedTable counts;

	private int bestCount = -1;

	internal PropertyCursor()
	{
		counts = new KeyedTable();
	}

	internal void Tally(object key)
	{
		object obj = null;
		obj = counts.Get(key);
		if (obj != null)
		{
			counts.Set(key, (int)obj + 1);
		}
		else
		{
			counts.Set(key, 1);
		}
		dirty = true;
	}

	internal void Accumulate(object key, int amount)
	{
		// Zero or negative amounts still add one.
		int num = amount > 0 ? amount : 1;
		object obj = counts.Get(key);
		if (obj != null)
		{
			counts.Set(key, (int)obj + num);
		}
		else
		{
			counts.Set(key, num);
		}
		dirty = true;
	}

	internal object Enumerate()
	{
		if (dirty)
		{
			if (counts.GetCount() == 0)
			{
				throw new DecodeException();
			}
			IEnumerator enumerator = counts.GetKeys().GetEnumerator();
			bestCount = -1;
			while (enumerator.MoveNext())
			{
				object key = enumerator.Current;
				int count = (int)counts.Get(key);
				// The strict comparison keeps the first key in enumeration order on a tie.
				if (count > bestCount)
				{
					bestCount = count;
					best = key;
				}
			}
			dirty = false;
		}
		return best;
	}

	internal int Count
	{
		get
		{
			if (dirty)
			{
				Enumerate();
			}
			// -1 until something has been tallied and enumerated.
			return bestCount;
		}
	}
}

/*
 * Holds values in a SortedList keyed by each value's normalized form, keeping the original value
 * as the list entry. Membership, adding and removal all compare normalized keys, and enumeration
 * returns the original values in key order.
 */
using System;
using System.Collections;

internal class SortedValueSet : IFilterableCollection
{
	private readonly SortedList entries;

	public SortedValueSet()
	{
		entries = new SortedList();
	}

	private SortedValueSet(SortedList list)
	{
		entries = list;
	}

	public bool Add(object value)
	{
		// If two values normalize to the same key, the first one added is kept and the later one
		// is rejected.
		object key = KeyNormalizer.Normalize(value);
		if (entries.Contains(key))
		{
			return false;
		}
		entries.Add(key, value);
		return true;
	}

	public void ClearEntries()
	{
		entries.Clear();
	}

	public bool Includes(object value)
	{
		return entries.Contains(KeyNormalizer.Normalize(value));
	}

	public IEnumerator GetEnumerator()
	{
		// Yields the stored original values, not the normalized keys.
		return entries.GetValueList().GetEnumerator();
	}

	public bool Excludes(object value)
	{
		value = KeyNormalizer.Normalize(value);
		if (!entries.Contains(value))
		{
			return false;
		}
		entries.Remove(value);
		return true;
	}

	public int Count
	{
		get
		{
			return entries.Count;
		}
	}

	public static SortedValueSet CreateFromKeys()
	{
		// Keys are ordered and matched by IgnoreCaseComparer.Instance rather than by each key's
		// own comparison.
		return new SortedValueSet(new SortedList(IgnoreCaseComparer.Instance));
	}

	public static SortedValueSet CreateDefault()
	{
		return new SortedValueSet(new SortedList(ValueDefaults.DefaultComparer));
	}
}

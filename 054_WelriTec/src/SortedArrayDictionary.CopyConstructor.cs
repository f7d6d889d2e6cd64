// Written from its callers: the constructor SortedArrayDictionary(dictionary) chains to (SortedArrayDictionary_1.cs,
// called by SortedStore(dictionary)): a dictionary holding the pairs of the given one, its keys sorted by the given comparer
// (null: the default comparer, as the (keyComparer) constructor does), its capacity the given one's count.
using System;
using System.Collections.Generic;

internal partial class SortedArrayDictionary<TKey, TValue>
{
	public SortedArrayDictionary(IDictionary<TKey, TValue> dictionary, IComparer<TKey> keyComparer)
		: this(keyComparer, (dictionary != null) ? dictionary.Count : 0)
	{
		if (dictionary == null)
		{
			throw new ArgumentNullException(nameof(dictionary));
		}
		foreach (KeyValuePair<TKey, TValue> pair in dictionary)
		{
			Add(pair.Key, pair.Value);
		}
	}
}

/*
 * A sorted dictionary base with comparable keys whose constructors pass a comparer, starting
 * capacity or source dictionary straight to the base.
 */
using System;
using System.Collections.Generic;

internal class SortedKeyMap<TKey, TValue> : SortedDictionaryBase<TKey, TValue> where TKey : IComparable
{
	public SortedKeyMap()
	{
	}

	public SortedKeyMap(IComparer<TKey> comparer) : base(comparer)
	{
	}

	public SortedKeyMap(int capacity) : base(capacity)
	{
	}

	public SortedKeyMap(IDictionary<TKey, TValue> dictionary) : base(dictionary)
	{
	}
}

/*
 * A sorted array dictionary with comparable keys that adds only a parameterless constructor.
 */
using System;

internal class DefaultSortedKeyMap<TKey, TValue> : SortedArrayDictionary<TKey, TValue> where TKey : IComparable
{
	public DefaultSortedKeyMap()
	{
	}
}

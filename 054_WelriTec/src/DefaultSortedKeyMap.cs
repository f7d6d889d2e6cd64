using System;

internal class DefaultSortedKeyMap<TKey, TValue> : SortedDictionaryBase<TKey, TValue> where TKey : IComparable
{
	public DefaultSortedKeyMap()
	{
	}
}

/*
 * Sorted dictionary type that adds only a public parameterless constructor to
 * SortedArrayDictionary; keys must implement IComparable.
 */
using System;

#pragma warning disable RCS1139
#pragma warning disable RCS1036
#pragma warning disable CS1591

internal class OrderedPairCollection<TKey, TValue> : SortedArrayDictionary<TKey, TValue>
        where TKey : System.IComparable
{
	#region Constructors (1) 

	public OrderedPairCollection() { }

	#endregion 
}

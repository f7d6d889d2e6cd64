/*
 * Adds nothing to SortedArrayDictionary except a parameterless constructor.
 */
using System;

internal class HashStore<TKey, TValue> : SortedArrayDictionary<TKey, TValue> where TKey : IComparable
{
    public HashStore() { }
}

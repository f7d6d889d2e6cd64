/*
 * Each of the four constructors passes straight to SortedArrayDictionary; no members are added,
 * and keys must implement IComparable.
 */
using System;
using System.Collections;
using System.Collections.Generic;

internal class SortedStore<TKey, TValue> : SortedArrayDictionary<TKey, TValue> where TKey : IComparable
{
    public SortedStore() : base() { }

    public SortedStore(IComparer<TKey> comparer) : base(comparer) { }

    public SortedStore(int capacity) : base(capacity) { }

    public SortedStore(IDictionary<TKey, TValue> dictionary) : base(dictionary) { }
}

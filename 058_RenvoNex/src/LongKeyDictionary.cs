/*
 * Stores PropertyValue items under long keys in a Hashtable, while a separate List<long> records
 * each key once, in the order it was first added. Every write (Add, SetEntry and the indexer
 * setter) goes through AddEntry, and Remove goes through RemoveEntry, which keeps the two
 * collections in step. Clear empties both. Enumeration, Values, CopyTo and Count come from the
 * table, so their order need not match Keys.
 */
using System;
using System.Collections;
using System.Collections.Generic;

internal partial class LongKeyDictionary : IDictionary
{
	/// <summary>
	/// The key is appended to the order list only when the table lacks it, so setting a key again
	/// replaces its value but keeps its position; for example, adding 5, 9, then 5 leaves keys [5,
	/// 9].
	/// </summary>
	public virtual void AddEntry(long key, PropertyValue value)
	{
		try
		{
			if (!entries.Contains(key))
			{
				keys.Add(key);
			}
			entries[key] = value;
		}
		catch (ArgumentException)
		{
		}
	}
	private Hashtable entries;
	public LongKeyDictionary()
	{
		entries = new Hashtable(100, 1f, StringComparer.CurrentCultureIgnoreCase);
		keys = new List<long>();
	}
	public virtual void Add(object key, object value)
	{
		// Both arguments are cast directly, so a key boxed as int rather than long throws
		// InvalidCastException.
		AddEntry((long)key, (PropertyValue)value);
	}
	public virtual void Clear()
	{
		entries.Clear();
		keys.Clear();
	}
	public virtual bool Contains(object key)
	{
		return entries.Contains((long)key);
	}
	public virtual bool ContainsKey(long key)
	{
		return entries.Contains(key);
	}
	public virtual IDictionaryEnumerator GetEnumerator()
	{
		// Entries come back in hash order, not in the insertion order that IDictionary.Keys
		// exposes.
		return entries.GetEnumerator();
	}
	bool IDictionary.IsFixedSize
	{
		get
		{
			return entries.IsFixedSize;
		}
	}
	bool IDictionary.IsReadOnly
	{
		get
		{
			return entries.IsReadOnly;
		}
	}
	ICollection IDictionary.Keys
	{
		get
		{
			// This returns the live list, so callers see later additions and removals.
			return this.keys;
		}
	}
	public virtual void Remove(object key)
	{
		RemoveEntry((long)key);
	}
	public virtual void RemoveEntry(long key)
	{
		entries.Remove(key);
		// List.Remove drops only the first match, which is enough because AddEntry never stores a
		// key twice.
		keys.Remove(key);
	}
	ICollection IDictionary.Values
	{
		get
		{
			return entries.Values;
		}
	}
	private List<long> keys;
	object IDictionary.this[object key]
	{
		get
		{
			// Reads go straight to the table; writes go through AddEntry, so a key set here also
			// appears in IDictionary.Keys.
			return (PropertyValue)entries[key];
		}
		set
		{
			AddEntry((long)key, (PropertyValue)value);
		}
	}
	public virtual PropertyValue GetEntry(long key)
	{
		// The as-cast passes the table's null through, so an absent key yields null instead of
		// throwing.
		return entries[key] as PropertyValue;
	}
	public virtual void SetEntry(long key, PropertyValue value)
	{
		AddEntry(key, value);
	}
	public virtual void CopyTo(Array array, int index)
	{
		entries.CopyTo(array, index);
	}
	public virtual int Count
	{
		get
		{
			return entries.Count;
		}
	}
	public virtual bool IsSynchronized
	{
		get
		{
			return entries.IsSynchronized;
		}
	}
	public virtual object SyncRoot
	{
		get
		{
			return entries.SyncRoot;
		}
	}
	IEnumerator IEnumerable.GetEnumerator()
	{
		return this.entries.GetEnumerator();
	}
}

using System;
using System.Collections.Generic;
using System.Collections;

/// <summary>
/// 有顺序的哈希表
/// </summary>
internal class PropertyTable : IDictionary
{
    /// <summary>
    /// Holds the values; savedKeys keeps the order in which keys first arrived, because the
    /// hashtable itself keeps no order.
    /// </summary>
    private Hashtable savedDictEntrys;
    private List<long> savedKeys;

    /// <summary>
    /// Initializes a new instance of the <see cref="PropertyTable"/> class.
    /// </summary>
    public PropertyTable()
    {
        // Keys are boxed longs, so the culture-aware string comparer is handed non-string keys; a
        // comparer that cannot compare them throws ArgumentException, which Add swallows.
        savedDictEntrys = new Hashtable(100, 1, StringComparer.CurrentCultureIgnoreCase);
        savedKeys = new List<long>();
    }

    /// <summary>
    /// Adds or replaces the value stored under the key, keeping the order of first insertion.
    /// </summary>
    /// <param name="key">The key.</param>
    /// <param name="value">The value.</param>
    public virtual void Add(long key, PropertyItem value)
    {
        try
        {
            // A key already present keeps its first position in savedKeys; only its value is
            // replaced.
            if (!savedDictEntrys.Contains(key))
            {
                // The key goes into the order list before the value is stored, so if the store
                // throws the list can hold a key with no entry.
                savedKeys.Add(key);
            }
            savedDictEntrys[key] = value;
        }
        catch (ArgumentException)
        {
        }
    }

    /// <summary>
    /// Adds an element with the provided key and value to the System.Collections.IDictionary
    /// object.
    /// </summary>
    /// <param name="key">The object to use as the key of the element to add.</param>
    /// <param name="value">The object to use as the value of the element to add.</param>
    public virtual void Add(object key, object value)
    {
        // Throws InvalidCastException when the key is not a boxed long or the value is not a
        // PropertyItem.
        Add((long)key, (PropertyItem)value);
    }

    /// <summary>
    /// Removes all elements from the System.Collections.IDictionary object.
    /// </summary>
    public virtual void Clear()
    {
        // Both collections are cleared together so the order list never lists keys that are gone.
        savedDictEntrys.Clear();
        savedKeys.Clear();
    }

    /// <summary>
    /// Determines whether the System.Collections.IDictionary object contains an element
    /// with the specified key.
    /// </summary>
    /// <param name="key">The key to locate in the System.Collections.IDictionary object.</param>
    /// <returns><see langword="true"/> if the System.Collections.IDictionary contains an element with 
    /// the key; otherwise, <see langword="false"/></returns>
    public virtual bool Contains(object key)
    {
        return savedDictEntrys.Contains((long)key);
    }

    /// <summary>
    /// Determines whether the table contains the key.
    /// </summary>
    /// <param name="key">The key.</param>
    /// <returns></returns>
    public virtual bool ContainsKey(long key)
    {
        return savedDictEntrys.Contains(key);
    }

    /// <summary>
    /// Returns an System.Collections.IDictionaryEnumerator object for the System.Collections.IDictionary
    /// object.
    /// </summary>
    /// <returns>An System.Collections.IDictionaryEnumerator object for the System.Collections.IDictionary
    /// object.</returns>
    public virtual IDictionaryEnumerator GetEnumerator()
    {
        // Enumerates the hashtable, so items come in hash order, not insertion order; use Keys for
        // ordered access.
        return savedDictEntrys.GetEnumerator();
    }

    /// <summary>
    /// Gets a value indicating whether the System.Collections.IDictionary object has a
    /// fixed size.
    /// </summary>
    bool IDictionary.IsFixedSize
    {
        get { return savedDictEntrys.IsFixedSize; }
    }

    /// <summary>
    /// Gets a value indicating whether the System.Collections.IDictionary object is read-only.
    /// </summary>
    bool IDictionary.IsReadOnly
    {
        get { return savedDictEntrys.IsReadOnly; }
    }

    /// <summary>
    /// Gets an System.Collections.ICollection object containing the keys of the System.Collections.IDictionary
    /// object.
    /// </summary>
    ICollection IDictionary.Keys
    {
        // Returns the live order list, so callers see later additions and removals.
        get { return savedKeys; }
    }

    /// <summary>
    /// Removes the element with the specified key from the System.Collections.IDictionary
    /// object.
    /// </summary>
    /// <param name="key">The key of the element to remove.</param>
    public virtual void Remove(object key)
    {
        Remove((long)key);
    }

    /// <summary>
    /// Removes the element with the specified key.
    /// </summary>
    /// <param name="key">The key.</param>
    public virtual void Remove(long key)
    {
        // Removal must touch both collections, or Keys would go on reporting the deleted key.
        savedDictEntrys.Remove(key);
        savedKeys.Remove(key);
    }

    /// <summary>
    /// Gets an System.Collections.ICollection object containing the values in the System.Collections.IDictionary
    /// object.
    /// </summary>
    ICollection IDictionary.Values
    {
        get { return savedDictEntrys.Values; }
    }

    /// <summary>
    /// Gets or sets the element with the specified key.
    /// </summary>
    /// <value></value>
    object IDictionary.this[object key]
    {
        // Reads go straight to the hashtable; writes go through Add, so a key added here also
        // enters savedKeys.
        get { return (PropertyItem)savedDictEntrys[key]; }
        set { Add((long)key, (PropertyItem)value); }
    }

    /// <summary>
    /// Gets the element stored under the key.
    /// </summary>
    /// <param name="key">The key.</param>
    /// <returns></returns>
    public virtual PropertyItem EntryByKey(long key)
    {
        // Returns null when the key is absent.
        return savedDictEntrys[key] as PropertyItem;
    }

    /// <summary>
    /// Sets the element stored under the key.
    /// </summary>
    /// <param name="key">The key.</param>
    /// <param name="value">The value.</param>
    public virtual void EntryByKey(long key, PropertyItem value)
    {
        // Goes through Add, so a new key set here also enters Keys.
        Add(key, value);
    }

    /// <summary>
    /// Copies the elements of the System.Collections.ICollection to an System.Array,
    /// starting at a particular System.Array index.
    /// </summary>
    /// <param name="array">The one-dimensional System.Array that is the destination of the elements copied
    /// from System.Collections.ICollection. The System.Array must have zero-based indexing.</param>
    /// <param name="index">The zero-based index in array at which copying begins.</param>
    public virtual void CopyTo(Array array, int index)
    {
        savedDictEntrys.CopyTo(array, index);
    }

    /// <summary>
    /// Gets the number of elements contained in the System.Collections.ICollection.
    /// </summary>
    public virtual int Count
    {
        // Counts hashtable entries, which can differ from the length of Keys after an Add that
        // failed.
        get { return savedDictEntrys.Count; }
    }

    /// <summary>
    /// Gets a value indicating whether access to the System.Collections.ICollection
    /// is synchronized (thread safe).
    /// </summary>
    public virtual bool IsSynchronized
    {
        get { return savedDictEntrys.IsSynchronized; }
    }

    /// <summary>
    /// Gets an object that can be used to synchronize access to the System.Collections.ICollection.
    /// </summary>
    public virtual object SyncRoot
    {
        get { return savedDictEntrys.SyncRoot; }
    }

    /// <summary>
    /// Returns an enumerator that can iterate through a collection.
    /// </summary>
    /// <returns>
    /// An <see cref="T:System.Collections.IEnumerator"></see> that can be used to iterate through the collection.
    /// </returns>
    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
        return savedDictEntrys.GetEnumerator();
    }
}

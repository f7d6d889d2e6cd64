/*
 * Wraps a dictionary from int keys to tx values, passing each operation straight to it, and adds
 * disposal that empties and drops the inner dictionary. After Dispose the field is null, so any
 * later member call throws NullReferenceException.
 */
using System;
using System.Collections;
using System.Collections.Generic;

internal class IndexedTxDictionary : IDisposable
{
    private Dictionary<int, tx> items;

    public ICollection Keys
    {
        get
        {
            return this.items.Keys;
        }
    }

    public ICollection Values
    {
        get
        {
            return this.items.Values;
        }
    }

    public tx this[int key]
    {
        get
        {
            // A missing key throws KeyNotFoundException; the setter adds a new key or overwrites
            // an existing one.
            return this.items[key];
        }
        set
        {
            this.items[key] = value;
        }
    }

    public int Count
    {
        get
        {
            return this.items.Count;
        }
    }

    public IndexedTxDictionary()
    {
        this.items = new Dictionary<int, tx>();
    }

    public void Dispose()
    {
        // The null check lets Dispose run more than once without error.
        if (this.items != null)
        {
            this.items.Clear();
            this.items = null;
        }
    }

    public void Add(int key, tx value)
    {
        // A duplicate key throws ArgumentException, unlike the indexer setter.
        this.items.Add(key, value);
    }

    public void Clear()
    {
        this.items.Clear();
    }

    public bool ContainsKey(int key)
    {
        return this.items.ContainsKey(key);
    }

    public bool Remove(int key)
    {
        return this.items.Remove(key);
    }
}

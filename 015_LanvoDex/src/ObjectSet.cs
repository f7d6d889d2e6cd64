/*
 * Keeps a set of objects in a dictionary keyed by KeyHelper.wqp of each item, with the item stored
 * as the value. Adding, membership and removal all compare those keys rather than the items
 * themselves.
 */
using System;
using System.Collections;

internal class ObjectSet : CollectionBase2
{
    private readonly IDictionary items;

    public ObjectSet()
    {
        this.items = new Hashtable();
    }

    public ObjectSet(int capacity)
    {
        this.items = new Hashtable(capacity);
    }

    private ObjectSet(IDictionary dictionary)
    {
        this.items = dictionary;
    }

    public bool Add(object item)
    {
        object obj = KeyHelper.wqp(item);
        bool flag = this.items.Contains(obj);
        bool result;
        if (flag)
        {
            // A duplicate key returns false and keeps the item already stored.
            result = false;
        }
        else
        {
            this.items.Add(obj, item);
            result = true;
        }
        return result;
    }

    public void Clear()
    {
        this.items.Clear();
    }

    public bool Contains(object item)
    {
        return this.items.Contains(KeyHelper.wqp(item));
    }

    public IEnumerator GetEnumerator()
    {
        // Yields the stored items, not their keys, in the dictionary's own order.
        return this.items.Values.GetEnumerator();
    }

    public bool Remove(object item)
    {
        item = KeyHelper.wqp(item);
        bool flag = !this.items.Contains(item);
        bool result;
        if (flag)
        {
            result = false;
        }
        else
        {
            this.items.Remove(item);
            result = true;
        }
        return result;
    }

    public int Count
    {
        get
        {
            return this.items.Count;
        }
    }

    public static ObjectSet CreateEmpty()
    {
        // Uses the dictionary from CaseInsensitiveTables.CreateCaseInsensitiveTable instead of a
        // Hashtable, so key matching follows that dictionary's comparison.
        return new ObjectSet(CaseInsensitiveTables.CreateCaseInsensitiveTable());
    }
}

/*
 * Provides a string-typed list that forwards every operation to an inner list created in the
 * constructor, casting strings to object on the way in and back to string on the way out. The
 * typed public members do the forwarding. The explicit IList and ICollection members cast their
 * object arguments to string and call those typed members, so both views share one storage. Typed
 * enumeration goes through StringListEnumerator, but the non-generic IEnumerable view hands out
 * the inner list's own enumerator.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

internal partial class StringList : IList
{
    public int Add(string item)
    {
        return this.innerList.Add((object)item);
    }
    public void AddRange(string[] items)
    {
        // A null array is rejected here, before it reaches the inner list, so callers get an
        // ArgumentNullException that names items.
        if (items == null)
            throw new ArgumentNullException("items");
        this.innerList.AddRange((ICollection)items);
    }
    public void Clear()
    {
        this.innerList.Clear();
    }
    public bool Contains(string item)
    {
        return this.innerList.Contains((object)item);
    }
    public void CopyTo(string[] array, int index)
    {
        this.innerList.CopyTo(array, index);
    }
    public StringListEnumerator GetEnumerator()
    {
        return new StringListEnumerator(this);
    }
    public int IndexOf(string item)
    {
        return this.innerList.IndexOf((object)item);
    }
    public void Insert(int index, string item)
    {
        this.innerList.Insert(index, (object)item);
    }
    public void Remove(string item)
    {
        this.innerList.Remove((object)item);
    }
    public void RemoveAt(int index)
    {
        this.innerList.RemoveAt(index);
    }
    void ICollection.CopyTo(Array array, int index)
    {
        this.innerList.CopyTo(array, index);
    }
    IEnumerator IEnumerable.GetEnumerator()
    {
        return this.innerList.GetEnumerator();
    }
    /// <summary>
    /// The string cast makes a non-string argument throw InvalidCastException, while null passes
    /// through as a null string; the other explicit IList members below behave the same way.
    /// </summary>
    int IList.Add(object item)
    {
        return this.Add((string)item);
    }
    bool IList.Contains(object item)
    {
        return this.Contains((string)item);
    }
    int IList.IndexOf(object item)
    {
        return this.IndexOf((string)item);
    }
    void IList.Insert(int index, object item)
    {
        this.Insert(index, (string)item);
    }
    void IList.Remove(object item)
    {
        this.Remove((string)item);
    }

    public int Count
    {
        get
        {
            return this.innerList.Count;
        }
    }
    [System.Runtime.CompilerServices.SpecialName]
    public bool IsFixedCapacity()
    {
        return false;
    }
    public bool IsSynchronized
    {
        get
        {
            return false;
        }
    }
    [System.Runtime.CompilerServices.SpecialName]
    public string GetAt(int index)
    {
        return (string)this.innerList.GetItem(index);
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void SetAt(int index, string value)
    {
        this.innerList.SetItem(index, (object)value);
    }
    public object SyncRoot
    {
        get
        {
            return this.innerList.SyncRoot;
        }
    }

    /// <summary>
    /// Both flags report false, in line with the Add, Insert and Remove members, which all change
    /// the contents.
    /// </summary>
    bool IList.IsFixedSize
    {
        get
        {
            return false;
        }
    }
    bool IList.IsReadOnly
    {
        get
        {
            return false;
        }
    }
    object IList.this[int index]
    {
        get
        {
            return this.GetAt(index);
        }
        set
        {
            this.SetAt(index, (string)value);
        }
    }
    public StringList()
    {
        // Every member dereferences innerList, so it must be assigned here before any other call.
        this.innerList = new SynchronizedListHost();
    }
}

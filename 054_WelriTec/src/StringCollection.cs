/*
 * Wraps a StringList and exposes it as a non-generic IList of strings. The explicit IList members
 * cast their object arguments to string and call the public typed methods, which forward to items.
 * The public GetEnumerator returns a StringEnumerator over this collection, while the explicit
 * IEnumerable one returns the list's own enumerator.
 */
using System;
using System.Collections;

internal partial class StringCollection : IList
{
    public StringCollection()
    {
        items = new StringList();
    }

    #region IList Members

    int System.Collections.IList.Add(object value)
    {
        // The cast throws InvalidCastException for a value that is not a string; null passes
        // through as a null string.
        return Add((string)value);
    }

    bool System.Collections.IList.Contains(object value)
    {
        return (bool)Contains((string)value);
    }

    int System.Collections.IList.IndexOf(object value)
    {
        return IndexOf((string)value);
    }

    void System.Collections.IList.Insert(int index, object value)
    {
        Insert(index, (string)value);
    }

    void System.Collections.IList.Remove(object value)
    {
        Remove((string)value);
    }

    bool System.Collections.IList.IsFixedSize
    {
        // The list is never fixed-size or read-only, so Add, Insert and Remove are always allowed
        // through IList.
        get { return false; }
    }

    bool System.Collections.IList.IsReadOnly
    {
        get { return false; }
    }

    object System.Collections.IList.this[int index]
    {
        get
        {
            return this[index];
        }
        set
        {
            // Setting a value that is not a string throws InvalidCastException before items is
            // changed.
            this[index] = (string)value;
        }
    }

    #endregion

    #region ICollection Members

    public int Count
    {
        get { return items.Count; }
    }

    public bool IsLocked
    {
        get { return false; }
    }

    public bool IsSynchronized
    {
        get { return false; }
    }

    public string this[int index]
    {
        get
        {
            return (string)items[index];
        }
        set
        {
            items[index] = value;
        }
    }

    public object SyncRoot
    {
        get { return items.SyncRoot; }
    }

    void System.Collections.ICollection.CopyTo(Array array, int index)
    {
        items.CopyTo(array, index);
    }

    #endregion

    #region IEnumerable Members

    IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
        return items.GetEnumerator();
    }

    #endregion

    #region New Methods

    public int Add(string value)
    {
        return items.Add(value);
    }

    public void AddRange(string[] values)
    {
        // A null array is rejected before items is touched; null elements inside the array are
        // passed on unchecked.
        if (values == null)
            throw new ArgumentNullException(WelriTec.BookmarkStart.b("␒␛␜␕␞␗␖␙↗↜↛↞↝↠↟↢↡\u2180↳⇤⇣⇢⇥⇠⇡⇮⇯⇬⇭\u21e6⇷∤∣∪∫∨∭∪∷∺≹", 12));
        items.AddRange(values);
    }

    public void Clear()
    {
        items.Clear();
    }

    public bool Contains(string value)
    {
        return items.Contains(value);
    }

    public void CopyTo(string[] arr, int index)
    {
        items.CopyTo(arr, index);
    }

    /// <summary>
    /// Gets an enumerator.
    /// </summary>
    /// <returns></returns>
    public StringEnumerator GetEnumerator()
    {
        // This enumerator wraps the collection itself, unlike the explicit IEnumerable version,
        // which enumerates items directly.
        return new StringEnumerator(this);
    }

    public int IndexOf(string value)
    {
        return items.IndexOf(value);
    }

    public void Insert(int index, string value)
    {
        items.Insert(index, value);
    }

    public void Remove(string value)
    {
        items.Remove(value);
    }

    public void RemoveAt(int index)
    {
        items.RemoveAt(index);
    }
    #endregion
}

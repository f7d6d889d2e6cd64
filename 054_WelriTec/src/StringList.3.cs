using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;

/// <summary>
/// Represents a string collection.
/// </summary>
internal class StringList : IList, ICollection, IEnumerable
{
    private ObjectCollection items;

    /// <summary>
    /// Adds an object to the end of the StringList. 
    /// Return the zero-based index of the added object.
    /// </summary>
    /// <param name="value"></param>
    /// <returns>The StringList index at which the value has been added.</returns>
    public int AddString(string value)
    {
        return items.Add(value);
    }
    /// <summary>
    /// Copies the elements of a string array to the end of the StringList.
    /// </summary>
    /// <param name="value">The value.</param>
    /// <exception cref="ArgumentNullException">The value is null.</exception>
    public void AddRange(String[] value)
    {
        if (value == null)
        {
            throw new ArgumentNullException("value");
        }
        this.items.AddRange(value);
    }

    /// <summary>
    /// Removes all objects from the StringList.
    /// </summary>
    public void Clear()
    {
        items.Clear();
    }

    /// <summary>
    /// Determines whether an string is in the StringList.
    /// </summary>
    /// <param name="value">The string to locate in the StringList.</param>
    /// <returns>If value is found in the StringList, it returns true; Otherwise,false is returned.</returns>
    public bool Contains(string value)
    {
        return items.Contains(value);
    }

    /// <summary>
    /// Copies the entire StringList to a compatible one-dimensional array, starting at the specified index of the target array.
    /// </summary>        
    /// <param name="array">The one-dimensional string array that is the destination of the elements copied from StringList.</param>
    /// <param name="arrayIndex">The zero-based index in the array at which copying begins.</param>
    public void CopyToArray(string[] array, int arrayIndex)
    {
        items.CopyTo(array, arrayIndex);
    }

    /// <summary>
    /// Returns an enumerator that iterates through the StringList.
    /// </summary>        
    public StringListEnumerator GetStringEnumerator()
    {
        return new StringListEnumerator(this);
    }

    /// <summary>
    /// Searches for the specified string and returns the zero-based index of the first occurrence within the StringList.
    /// </summary>
    /// <param name="value">The string to locate in the StringList.</param>
    /// <returns>The zero-based index of the first occurrence of value within the StringList, if found; otherwise, –1.</returns>        
    public int IndexOfString(string value)
    {
        return items.IndexOf(value);
    }

    /// <summary>
    /// Inserts an element into the StringList at the specified index.
    /// </summary>
    /// <param name="index">The zero-based index at which value should be inserted.</param>
    /// <param name="value">The string to insert.</param>
    public void InsertString(int index, string value)
    {
        items.Insert(index, value);
    }

    /// <summary>
    /// Removes the first occurrence of a specific object from the StringList.
    /// </summary>
    /// <param name="value">The string to remove from the StringList.</param>        
    public void RemoveString(string value)
    {
        items.Remove(value);
    }

    /// <summary>
    /// Removes the StringList item at the specified index.
    /// </summary>
    /// <param name="index">The zero-based index of the item to remove.</param>        
    public void RemoveAt(int index)
    {
        items.RemoveAt(index);
    }

    void ICollection.CopyTo(Array array, int index)
    {
        items.CopyTo(array, index);
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return items.GetEnumerator();
    }

    int IList.Add(object value)
    {
        return AddString((string)value);
    }

    bool IList.Contains(object value)
    {
        return Contains((string)value);
    }

    int IList.IndexOf(object value)
    {
        return IndexOfString((string)value);
    }

    void IList.Insert(int index, object value)
    {
        InsertString(index, (string)value);
    }

    void IList.Remove(object value)
    {
        RemoveString((string)value);
    }
    /// <summary>
    /// Gets the number of elements actually contained in the StringList.
    /// </summary>
    public int Count
    {
        get { return items.Count; }
    }

    bool IList.IsFixedSize
    {
        get { return false; }
    }

    /// <summary>
    /// Gets a value indicating whether StringList is read-only.
    /// </summary>
    public bool IsReadOnlyList
    {
        get { return false; }
    }

    bool IList.IsReadOnly
    {
        get { return false; }
    }

    /// <summary>
    /// Gets or sets the string at the specified index.
    /// </summary>
    /// <param name="index">The zero-based index of the item to get or set.</param>
    /// <returns>The string at the specified index.</returns>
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

    object IList.this[int index]
    {
        get
        {
            return this[index];
        }
        set
        {
            this[index] = (string)value;
        }
    }

    /// <summary>
    /// Gets a value indicating whether access to StringList is synchronized (thread safe).
    /// </summary>
    public bool IsSynchronized
    {
        get { return false; }
    }

    /// <summary>
    /// Gets an object that can be used to synchronize access to StringList.
    /// </summary>
    public object SyncRoot
    {
        get { return items.SyncRoot; }
    }

    /// <summary>
    /// Initializes a new instance of the StringList class.
    /// </summary>
    public StringList()
    {
        items = new ObjectCollection();
    }
}

using System;
using System.Collections;

internal class DictionaryWrapper : IAddableCollection
{
    /// <summary>
    /// Gets the number of elements contained.
    /// </summary>
    public int Count
    {
        get
        {
            return m_dictionary.Count;
        }
    }

    public bool Add(object item)
    {
        throw new NotSupportedException();
    }

    bool IAddableCollection.Add(object item)
    {
        return this.Add(item);
    }

    public void Clear()
    {
        throw new NotSupportedException();
    }

    public bool Contains(object key)
    {
        return m_dictionary.Contains(key);
    }

    /// <summary>
    /// Returns an <see cref="T:System.Collections.IEnumerator"/> that can iterate through a collection.
    /// </summary>
    /// <returns>
    /// An <see cref="T:System.Collections.IEnumerator"/> that can be used to iterate through the collection.
    /// </returns>
    public IEnumerator GetEnumerator()
    {
        return m_dictionary.Keys.GetEnumerator();
    }

    readonly private IDictionary m_dictionary;

    internal DictionaryWrapper(IDictionary dictionary)
    {
        m_dictionary = dictionary;
    }
}

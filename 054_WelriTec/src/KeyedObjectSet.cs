using System;
using System.Collections;

/// <summary>
/// Represents a sorted set of objects keyed by their value.
/// </summary>
internal class KeyedObjectSet : IDictionaryView
{
    #region fields

    private readonly SortedList m_items;

    #endregion

    #region constructor

    /// <summary>
    /// Initializes a new instance of the "KeyedObjectSet" class.
    /// </summary>
    public KeyedObjectSet()
    {
        m_items = new SortedList();
    }
    private KeyedObjectSet(SortedList items)
    {
        m_items = items;
    }

    #endregion

    #region methods


    /// <summary>
    /// Adds the specified item to the collection.
    /// </summary>
    /// <param name="item">The item to be added.</param>
    /// <returns>True if item has been added; otherwise false.</returns>
    public bool Add(object item)
    {
        object key = ValueHelper.NullToSentinel(item);
        if (m_items.Contains(key))
        {
            return false;
        }
        else
        {
            m_items.Add(key, item);
            return true;
        }
    }

    /// <summary>
    /// Remove all items from the collection.
    /// </summary>
    public void Clear()
    {
        m_items.Clear();
    }

    /// <summary>
    /// Determines whether the collection contains a specific item.
    /// </summary>
    /// <param name="item">The item to locate in the collection.</param>
    /// <returns>True if the collection contains a specific item; otherwise false.</returns>
    public bool Contains(object item)
    {
        return m_items.Contains(ValueHelper.NullToSentinel(item));
    }

    /// <summary>
    /// Returns an enumerator that can iterate through the collection.
    /// </summary>
    /// <returns>An <see cref="IEnumerator"/> that iterates through the collection.</returns>
    public IEnumerator GetEnumerator()
    {
        return m_items.GetValueList().GetEnumerator();
    }

    /// <summary>
    /// Removes a specific item from the collection.
    /// </summary>
    /// <param name="item">The item to remove from the collection.</param>
    /// <returns>True if item was successfully removed from collection; otherwise false.</returns>
    public bool Remove(object item)
    {
        object key = ValueHelper.NullToSentinel(item);
        if (!m_items.Contains(key))
        {
            return false;
        }
        m_items.Remove(key);
        return true;
    }

    #endregion

    #region properties


    /// <summary>
    /// Gets the number of elements contained in the collection.
    /// </summary>
    public int Count
    {
        get { return m_items.Count; }
    }

    #endregion

    #region static


    /// <summary>
    /// Creates a set whose keys are compared without regard to case.
    /// </summary>
    public static KeyedObjectSet FromPrimaryTable()
    {
        return new KeyedObjectSet(new SortedList(CaseInsensitiveComparer.Default));
    }

    /// <summary>
    /// Creates a set whose keys are compared by the fallback table.
    /// </summary>
    public static KeyedObjectSet FromFallbackTable()
    {
        return new KeyedObjectSet(new SortedList(FallbackTable.Instance));
    }

    #endregion
}

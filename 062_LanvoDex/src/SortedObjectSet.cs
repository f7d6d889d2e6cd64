using System;
using System.Collections;

/// <summary>
/// This class implements a set which stores all objects in an intern
/// sorted array in ascending order using the specified comparer.
/// Iterating using indexer or an enumerator returns objects ordered
/// by the comparer.
/// </summary>
internal class SortedObjectSet
   : IEnumerableWrapper
{
    /// <summary>
    /// Contains all set values. The key values equals the item values.
    /// </summary>
    private readonly SortedList Items;

    /// <summary>
    /// Constructs a <see cref="SortedObjectSet"/> using the default comparer.
    /// </summary>
    public SortedObjectSet()
    {
        Items = new SortedList();
    }

    /// <summary>
    /// Constructs an instance with the values in <paramref name="aContainer"/>.
    /// </summary>
    /// <param name="aContainer">The values.</param>
    private SortedObjectSet(SortedList aContainer)
    {
        Items = aContainer;
    }

    /// <summary>
    /// Adds a new item to the set. Nothing happens if the object to add has
    /// already been added.
    /// </summary>
    /// <param name="aObject">The object to add.</param>
    /// <returns><b>true</b>, if the object to has newly been added to the set,
    ///          <b>false</b>, if it isn't added because it has already been
    ///          added..
    /// </returns>
    public bool Add(object aObject)
    {
        object key = CollectionHelper.ReplaceNull(aObject);
        if (Items.Contains(key))
        {
            return false;
        }

        Items.Add(key, aObject);
        return true;
    }

    /// <summary>
    /// Adds a new item to the set. Nothing happens if the object to add has
    /// already been added.
    /// </summary>
    /// <param name="aObject">The object to add.</param>
    /// <returns><b>true</b>, if the object to has newly been added to the set,
    ///          <b>false</b>, if it isn't added because it has already been
    ///          added..</returns>
    bool IEnumerableWrapper.ᜀ(object aObject)
    {
        return this.Add(aObject);
    }

    /// <summary>
    /// Removes all values from the set.
    /// </summary>
    public void Clear()
    {
        Items.Clear();
    }

    /// <summary>
    /// Removes all values from the set.
    /// </summary>
    void IEnumerableWrapper.ᜁ()
    {
        this.Clear();
    }

    /// <summary>
    /// Tests if the <paramref name="aObject"/> is contained within the set.
    /// </summary>
    /// <param name="aObject">The <see cref="object"/> to be tested.</param>
    /// <returns><b>true</b> if it is already contained within the set,
    ///          <b>false</b> if it is not in the set.
    /// </returns>
    public bool Contains(object aObject)
    {
        return Items.Contains(CollectionHelper.ReplaceNull(aObject));
    }

    /// <summary>
    /// Implements <see cref="System.Collections.IEnumerable"/>.
    /// </summary>
    /// <returns>The values contained within the container.</returns>
    public IEnumerator GetEnumerator()
    {
        return Items.GetValueList().GetEnumerator();
    }

    /// <summary>
    /// Removes <paramref name="aObject"/> from the set. 
    /// </summary>
    /// <param name="aObject">The object to remove.</param>
    public bool Remove(object aObject)
    {
        aObject = CollectionHelper.ReplaceNull(aObject);
        if (!Items.Contains(aObject))
        {
            return false;
        }
        Items.Remove(aObject);
        return true;
    }

    /// <summary>
    /// Gets the number of objects in the collection.
    /// </summary>
    /// <returns>The count of objects.</returns>
    public int Count()
    {
        return Items.Count;
    }

    /// <summary>
    /// Gets the number of objects in the collection.
    /// </summary>
    /// <returns>The count of objects.</returns>
    int IEnumerableWrapper.ᜀ()
    {
        return this.Count();
    }

    /// <summary>
    /// Creates an empty set ordered by <see cref="IgnoreCaseComparer"/>.
    /// </summary>
    /// <returns>A new set</returns>
    public static SortedObjectSet CreateFromDictionary()
    {
        return new SortedObjectSet(new SortedList(IgnoreCaseComparer.Instance));
    }

    /// <summary>
    /// Creates an empty set ordered by <see cref="OrdinalComparer"/>.
    /// </summary>
    /// <returns>A new set</returns>
    public static SortedObjectSet CreateDefault()
    {
        return new SortedObjectSet(new SortedList(OrdinalComparer.Instance));
    }
}

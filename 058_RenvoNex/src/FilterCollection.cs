using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Container for filter items.
/// </summary>
internal class FilterCollection : System.Collections.CollectionBase
{
    internal FilterCollection()
    {

    }

    /// <summary>
    /// Copies only the references to the items, so both collections share the same FilterItem
    /// objects.
    /// </summary>
    internal FilterCollection(FilterCollection collection)
    {
        foreach (object criteria in collection)
        {
            this.List.Add(criteria);
        }
    }

    /// <summary>
    /// Create a new criteria.
    /// </summary>
    public FilterItem AddNew()
    {
        // The new item is added before being returned, so the caller fills it in place.
        var criteria = new FilterItem();
        Add(criteria);
        return criteria;
    }

    /// <summary>
    /// Add criteria.
    /// </summary>
    /// <param name="criteria">New criteria.</param>
    public int Add(FilterItem criteria)
    {
        return this.List.Add(criteria);
    }

    /// <summary>
    /// Indexer.
    /// </summary>
    public FilterItem this[int index]
    {
        get { return ((FilterItem)this.List[index]); }

        set { this.List[index] = value; }
    }
}

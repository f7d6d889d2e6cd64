/*
 * A collection that keeps at most one property item per PropertyType, backed by a single
 * dictionary. Add overwrites any item of the same type. Contains and Remove compare only the type,
 * not the item itself. Enumeration and CopyTo follow the order of the dictionary's values.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

/// <summary>Represents a collection of properties keyed by property type</summary>
internal class StylePropertyCollection : ICollection<CssPropertyItem>
{
    private Dictionary<PropertyType, CssPropertyItem> propertyByTypeMap = new Dictionary<PropertyType, CssPropertyItem>();

    /// <summary>See Interface</summary>
    public IEnumerator<CssPropertyItem> GetEnumerator()
    {
        return this.propertyByTypeMap.Values.GetEnumerator();
    }

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
        return this.GetEnumerator();
    }

    /// <summary>See Interface</summary>
    public void Add(CssPropertyItem item)
    {
        // Adding a second item of the same type replaces the first, so Count does not grow.
        if (this.propertyByTypeMap.ContainsKey(item.Type))
        {
            this.propertyByTypeMap[item.Type] = item;
        }
        else
        {
            this.propertyByTypeMap.Add(item.Type, item);
        }
    }

    /// <summary>See Interface</summary>
    public void Clear()
    {
        this.propertyByTypeMap.Clear();
    }

    /// <summary>See Interface</summary>
    public bool Contains(CssPropertyItem item)
    {
        // An item counts as contained when any item of its type is stored, even a different one.
        return this.propertyByTypeMap.ContainsKey(item.Type);
    }

    /// <summary>See Interface</summary>
    public void CopyTo(CssPropertyItem[] array, int arrayIndex)
    {
        // Dictionary's value collection throws ArgumentException when the array is too short from
        // arrayIndex onwards.
        this.propertyByTypeMap.Values.CopyTo(array, arrayIndex);
    }

    /// <summary>See Interface</summary>
    public bool Remove(CssPropertyItem item)
    {
        // Whatever item has this type is removed, not only the one passed.
        return this.propertyByTypeMap.Remove(item.Type);
    }

    /// <summary>See Interface</summary>
    int ICollection<CssPropertyItem>.Count
    {
        // This is an explicit implementation, so Count can only be read through an ICollection
        // reference.
        get { return this.propertyByTypeMap.Count; }
    }

    /// <summary>See Interface</summary>
    bool ICollection<CssPropertyItem>.IsReadOnly
    {
        get { return false; }
    }

    /// <summary>Indexer by property type</summary>
    public CssPropertyItem this[PropertyType propertyType]
    {
        // The dictionary indexer throws KeyNotFoundException when no item of this type is stored.
        get { return this.propertyByTypeMap[propertyType]; }
    }
}

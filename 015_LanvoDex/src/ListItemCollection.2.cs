/*
 * Typed list of ListItem over CollectionBase that can also check whether any item has a given
 * runtime type.
 */
using System.Collections;
using System;
using System.Collections.Generic;

internal class ListItemCollection : CollectionBase
{
    public void Add(ListItem item)
    {
        base.List.Add(item);
    }

    public ListItem this[int index]
    {
        get
        {
            return (ListItem)base.List[index];
        }
    }

    /// <summary>
    /// Matches exact types only, so subclasses of type do not count, and an empty list returns
    /// false.
    /// </summary>
    public bool ContainsType(Type type)
    {
        foreach (ListItem item in base.List)
        {
            if (item.GetType() == type)
            {
                return true;
            }
        }
        return false;
    }
}

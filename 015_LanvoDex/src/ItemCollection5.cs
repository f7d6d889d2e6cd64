/*
 * Holds a list of NamedNumber items. The list constructor copies the given values into a new list.
 * Items returns the live list, so callers can change its contents.
 */
using System.Collections.Generic;
using Spire.License;

internal class ItemCollection5
{
    private List<NamedNumber> items;

    // Constructor with no parameters
    public ItemCollection5()
    {
        items = new List<NamedNumber>();
    }

    // Constructor with a parameter
    public ItemCollection5(IList<NamedNumber> values)
    {
        items = new List<NamedNumber>(values);
    }

    public List<NamedNumber> Items
    {
        get
        {
            return items;
        }
    }
}

/*
 * Holds a list of NamedValue2 items that starts empty or is copied from given values.
 */
using System.Collections.Generic;

internal class ItemList3
{
    private List<NamedValue2> items;

    public ItemList3()
    {
        this.items = new List<NamedValue2>();
    }

    public ItemList3(IList<NamedValue2> values)
    {
        this.items = new List<NamedValue2>(values);
    }

    public List<NamedValue2> Items
    {
        get
        {
            // Callers get the live list, not a copy.
            return this.items;
        }
    }
}

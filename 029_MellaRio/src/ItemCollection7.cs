/*
 * Maps int keys to Region2 values; Add keys each region by its FirstRow, so a later region with
 * the same first row replaces the earlier one.
 */
using System;
using System.Collections;

internal class ItemCollection7 : Hashtable
{
    private Region2 defaultItem;

    public ItemCollection7()
    {
    }

    public Region2 this[int key]
    {
        get
        {
            return (Region2)base[key];
        }
        set
        {
            base[key] = value;
        }
    }

    public Region2 DefaultItem()
    {
        return defaultItem;
    }

    public void DefaultItem(Region2 value)
    {
        defaultItem = value;
    }

    public void Add(Region2 region)
    {
        base[region.FirstRow()] = region;
    }

    /// <summary>
    /// A missing key reads as null from the Hashtable, so the default is returned; with no default
    /// either, InvalidOperationException is thrown.
    /// </summary>
    public Region2 FindItem(int key)
    {
        Region2 region = this[key];
        if (region == null)
        {
            region = defaultItem;
        }
        if (region != null)
        {
            return region;
        }
        throw new InvalidOperationException("");
    }
}

/*
 * Holds an ArrayList of entries and a float extent. The list is created with the object and
 * returned by reference, so callers change it directly.
 */
using System.Collections;

internal class EntryCollection2
{
    public EntryCollection2()
    {
    }

    private ArrayList entries = new ArrayList();
    public System.Collections.ArrayList Entries
    {
        get
        {
            return entries;
        }
    }

    private float extent;
    public float Extent
    {
        get
        {
            return extent;
        }
        set
        {
            extent = value;
        }
    }
}

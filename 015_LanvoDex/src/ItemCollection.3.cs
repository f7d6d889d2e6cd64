/*
 * Holds CssFunctionBase items in insertion order and exposes them by count, index and enumeration.
 * Items can only be added, through the internal Add, and ToString joins them into one string.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;

internal class ItemCollection : System.Collections.Generic.IEnumerable<CssFunctionBase>
{
    private List<CssFunctionBase> items = new List<CssFunctionBase>();
    internal void Add(CssFunctionBase item)
    {
        items.Add(item);
    }
    public int Count
    {
        get
        {
            return items.Count;
        }
    }
    public bool IsEmpty
    {
        get
        {
            return items.Count == 0;
        }
    }
    /// <summary>
    /// An index outside 0 to Count - 1 throws ArgumentOutOfRangeException from the inner List.
    /// </summary>
    public CssFunctionBase this[int index]
    {
        get
        {
            return items[index];
        }
    }
    public IEnumerator<CssFunctionBase> GetEnumerator()
    {
        return items.GetEnumerator();
    }
    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }
    public override string ToString()
    {
        StringBuilder builder;
        int i;

        if (items.Count == 0)
        {
            return "";
        }
        builder = new StringBuilder();
        for (i = 0; i < items.Count; i++)
        {
            builder.Append(items[i]);
            // The separator is appended only between items, never after the last one; with three
            // items it is added after indices 0 and 1.
            if (items.Count - 1 != i)
            {
                builder.Append("");
            }
        }
        return builder.ToString();
    }
}

/*
 * Stores CounterStyle2 objects in anlg keyed by lowercased name, so Add, Find and Contains ignore
 * case and enumeration yields the stored styles.
 */
using System.Collections.Generic;

internal partial class ItemCollection3 : IEnumerable<CounterStyle2>
{
    private static ItemCollection3 Instance;

    public void Add(CounterStyle2 style)
    {
        string name = style.GetName().ToLower();

        // A style whose lowercased name already exists replaces it, so "Decimal" after "decimal"
        // leaves one entry.
        if (anlg.ContainsKey(name))
        {
            anlg[name] = style;
        }
        else
        {
            anlg.Add(name, style);
        }

        style.SetCollection(this);
    }

    public CounterStyle2 Find(string name)
    {
        name = name.ToLower();
        // Returns null, not an exception, for unknown names.
        return anlg.ContainsKey(name) ? anlg[name] : null;
    }

    public bool Contains(string name)
    {
        return anlg.ContainsKey(name.ToLower());
    }

    public IEnumerator<CounterStyle2> GetEnumerator()
    {
        return anlg.Values.GetEnumerator();
    }

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }
}

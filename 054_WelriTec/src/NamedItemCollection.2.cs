/*
 * Stores sprἤ items in a dictionary keyed by each item's ᜁ() value, for lookup by that name,
 * counting, and enumeration over the stored items.
 */
using WelriTec.Documents.Converters.BinaryDoc.GlobalEnums;
using WelriTec.Documents.Converters.BinaryDoc.Interface;
using System.Collections;
using System.Collections.Generic;

internal class NamedItemCollection : IEnumerable
{
    private readonly IDictionary items;

    public NamedItemCollection()
    {
        items = an.ᜀ();
    }

    public int Count
    {
        get
        {
            return items.Count;
        }
    }

    public void Add(sprἤ item)
    {
        // By the IDictionary contract, adding an item whose key is already present is rejected
        // rather than replacing the item.
        items.Add(item.ᜁ(), item);
    }

    public sprἤ this[string name]
    {
        get
        {
            return (sprἤ)items[name];
        }
    }

    public IEnumerator GetEnumerator()
    {
        return items.Values.GetEnumerator();
    }
}

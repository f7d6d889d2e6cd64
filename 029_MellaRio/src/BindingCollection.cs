/*
 * Holds style slots keyed by property; Upsert overwrites the first slot whose key matches or
 * appends one, and CopyFrom merges another collection through Upsert.
 */
using System.Collections;

internal partial class BindingCollection : CollectionBase
{
    internal int Add(StyleSlot slot)
    {
        InnerList.Add(slot);
        return InnerList.Count - 1;
    }

    /// <summary>
    /// Add skips this key check, so duplicate keys can exist, and only the first match is updated.
    /// </summary>
    internal void Upsert(PropertyKey key, object value)
    {
        foreach (StyleSlot aux in InnerList)
        {
            if (aux.Key == key)
            {
                aux.Value = value;
                return;
            }
        }
        StyleSlot datau = new StyleSlot();
        datau.Key = key;
        datau.Value = value;
        InnerList.Add(datau);
    }

    internal StyleSlot Find(PropertyKey key)
    {
        foreach (StyleSlot aux in InnerList)
        {
            if (aux.Key == key)
            {
                return aux;
            }
        }
        return null;
    }

    internal void CopyFrom(BindingCollection source)
    {
        foreach (StyleSlot data in source)
        {
            // Keys that exist here but not in the source stay untouched.
            Upsert(data.Key, data.Value);
        }
    }
}

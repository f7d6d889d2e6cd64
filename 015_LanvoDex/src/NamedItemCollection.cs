/*
 * Stores FunctionValue items keyed by their Name, so each name maps to at most one item, and
 * adding an item with a known name replaces the earlier one. The indexer returns null for an
 * unknown name instead of throwing. Enumeration, copying and ToString all walk the dictionary's
 * values.
 */
using System.Text;
using System.Collections;
using System.Collections.Generic;

internal class NamedItemCollection : IEnumerable<FunctionValue>, ICollection
{
    private Dictionary<string, FunctionValue> items = new Dictionary<string, FunctionValue>();

    internal void AddOrReplace(FunctionValue style)
    {
        if (!this.items.ContainsKey(style.Name))
        {
            this.items.Add(style.Name, style);
            return;
        }
        this.items[style.Name] = style;
    }

    public FunctionValue this[string name]
    {
        get
        {
            return (this.items.ContainsKey(name)) ? this.items[name] : null;
        }
    }

    public IEnumerator<FunctionValue> GetEnumerator()
    {
        return this.items.Values.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }

    public void CopyTo(System.Array array, int index)
    {
        // Values are first copied into a typed array, which is then copied into the untyped target
        // starting at index.
        FunctionValue[] copy = new FunctionValue[this.items.Count];
        this.items.Values.CopyTo(copy, 0);
        copy.CopyTo(array, index);    
    }

    int ICollection.Count
    {
        get
        {
            return items.Count;
        }
    }

    object ICollection.SyncRoot
    {
        get
        {
            return items;
        }
    }

    bool ICollection.IsSynchronized
    {
        get
        {
            return true;
        }
    }

    public override string ToString()
    {
        if (this.items.Count == 0)
        {
            return string.Empty;
        }
        StringBuilder builder = new StringBuilder();
        foreach (KeyValuePair<string, FunctionValue> pair in items)
        {
            builder.AppendFormat("{0}\n", pair.Value);
        }
        // Drops the last newline so items are joined by "\n" with none at the end; the empty case
        // returns earlier because Length-1 would be -1.
        return builder.ToString(0, builder.Length-1);
    }
}

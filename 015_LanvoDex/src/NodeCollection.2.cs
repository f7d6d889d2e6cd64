/*
 * Part of a collection of counter styles that can be enumerated and can copy itself by adding each
 * item's Clone to a new instance.
 */
using System.Collections;
using System.Collections.Generic;

internal partial class NodeCollection : IEnumerable<CounterStyle2>
{
    private Dictionary<string, CounterStyle2> itemsByKey = new Dictionary<string, CounterStyle2>();

    public NodeCollection()
    {
    }

    private NodeCollection Clone() {
        NodeCollection clone = new NodeCollection();
        // The using block disposes the enumerator even if Add or an item's Clone throws partway
        // through.
        using (IEnumerator<CounterStyle2> enumerator = this.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                CounterStyle2 item = enumerator.Current;
                clone.Add(item.Clone());
            }
        }
        return clone;
    }
}

/*
 * Keeps ISeriesInfo items sorted by their float offset and enumerates them in ascending offset
 * order, holding at most one item per offset.
 */
using System;
using System.Collections;
using System.Collections.Generic;

internal class OrderedStyleCollection : System.Collections.Generic.IEnumerable<ISeriesInfo>
{
    private System.Collections.Generic.SortedDictionary<float, ISeriesInfo> items = new System.Collections.Generic.SortedDictionary<float, ISeriesInfo>();

    [System.Runtime.CompilerServices.SpecialName]
    internal void Add(ISeriesInfo A_0)
    {
        // An item whose offset already exists replaces the earlier one rather than throwing. For
        // example, adding offsets 2.0, 0.5 and 2.0 leaves two items, enumerated as 0.5 and then
        // the later 2.0.
        if ((this.items.ContainsKey(A_0.Offset())))
        {
            this.items[A_0.Offset()] = A_0;
        }
        else
        {
            this.items.Add(A_0.Offset(), A_0);
        }
    }

    public System.Collections.Generic.IEnumerator<ISeriesInfo> GetEnumerator()
    {
        return this.items.Values.GetEnumerator();
    }

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
        return this.GetEnumerator();
    }

    public void CopyTo(System.Array A_0, int A_1)
    {
        ISeriesInfo[] seriesArray = new ISeriesInfo[this.items.Count];
        this.items.Values.CopyTo(seriesArray, 0);
        seriesArray.CopyTo(A_0, A_1);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public int Count()
    {
        return this.items.Count;
    }
}

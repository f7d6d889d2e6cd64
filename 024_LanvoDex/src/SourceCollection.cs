/*
 * Combines SourceItem objects into one composite SourceItem of SourceType.Custom. Add wraps each
 * item in an IndexedSourceItem numbered by the list count before adding, so items are numbered 0,
 * 1, 2 in insertion order. The string method concatenates each wrapped item's output in that same
 * order, and enumeration walks the same apcb list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

internal partial class SourceCollection : SourceItem, IEnumerable<SourceItem>
{
    public void Add(SourceItem item)
    {
        apcb.Add(new IndexedSourceItem(item, apcb.Count));
    }

    public int ItemCount()
    {
        return apcb.Count;
    }

    public override string __nf5ca38f748a1d6eaf726b8a4()
    {
        StringBuilder builder = new StringBuilder();

        foreach (var item in apcb)
            builder.Append(item.__nf5ca38f748a1d6eaf726b8a4());

        return builder.ToString();
    }

    public override SourceItem.SourceType Source()
    {
        return SourceItem.SourceType.Custom;
    }

    public IEnumerator<SourceItem> GetEnumerator()
    {
        return apcb.GetEnumerator();
    }
    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }
}

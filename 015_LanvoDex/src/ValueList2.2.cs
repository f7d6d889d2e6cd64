/*
 * Collects source descriptors in order and acts as one descriptor of kind Custom whose label joins
 * the labels of its items.
 */
using System;
using System.Collections.Generic;

internal class ValueList2 : SourceDescriptor, IEnumerable<SourceDescriptor>
{
    private List<SourceDescriptor> items = new List<SourceDescriptor>();

    public ValueList2()
        : base(string.Empty)
    {
    }

    /// <summary>
    /// Each value is wrapped in an IndexedValue tagged with its insertion position, which is the
    /// count before adding. The first item gets 0, the second 1, and so on.
    /// </summary>
    public void Add(SourceDescriptor value)
    {
        items.Add(new IndexedValue(value, items.Count));
    }
    
    public int Count()
    {
        return items.Count;
    }

    /// <summary>
    /// Item labels are appended with no separator, and an empty list gives an empty string.
    /// </summary>
    public override string Label()
    {
        var builder = new System.Text.StringBuilder();
        foreach (var item in items)
            builder.Append(item.Label());
        return builder.ToString();
    }

    public override SourceDescriptor.SourceType Kind()
    {
        return SourceDescriptor.SourceType.Custom;
    }

    /// <summary>
    /// Enumeration yields the IndexedValue wrappers, not the values originally passed to Add.
    /// </summary>
    public IEnumerator<SourceDescriptor> GetEnumerator()
    {
        return items.GetEnumerator();
    }

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }
}

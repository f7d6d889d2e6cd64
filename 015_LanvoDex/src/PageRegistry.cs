/*
 * Keeps DataLabel objects by index, all sharing one AttributeSet. GetPage creates and stores a
 * label on the first request for an index. Register stores a given label under its own Index,
 * replacing any label already there. ChartLines is created on the first EnsureDocument call.
 */
using System;
using System.Collections;

internal class PageRegistry
{
    private ChartLines lines;
    private readonly AttributeSet attributes = new AttributeSet();
    private readonly Hashtable labels = new Hashtable();

    internal AttributeSet GetLayout()
    {
        return attributes;
    }

    public ChartLines EnsureDocument()
    {
        if (lines == null)
        {
            lines = new ChartLines();
        }

        return lines;
    }

    internal void Register(DataLabel label)
    {
        labels[label.Index] = label;
    }

    internal DataLabel GetPage(int index)
    {
        if (labels[index] == null)
        {
            DataLabel label = new DataLabel(attributes);
            label.Index = index;
            labels[index] = label;
        }

        return (DataLabel)labels[index];
    }

    public PageRegistry()
    {
    }
}

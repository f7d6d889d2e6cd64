/*
 * Exposes a measure source's values as an attribute store keyed by measure axis: Create records
 * the requested axes in a sorted table and wraps the store in a handle, and reads fetch and
 * convert the owner's current measure.
 */
using System.Collections;

internal class EnumCache : IAttributeStore
{
    private readonly SortedList attributes;

    private readonly MeasureSource owner;

    private EnumCache(MeasureSource measureSource, SortedList attributeTable)
    {
        owner = measureSource;
        attributes = attributeTable;
    }

    public SortedList GetAttributeTable()
    {
        return attributes;
    }

    internal static AttributeStoreHandle Create(MeasureSource measureSource, params MeasureAxis[] axes)
    {
        SortedList sortedList = new SortedList();
        foreach (MeasureAxis axis in axes)
        {
            // Each axis is both key and value; a repeated axis makes SortedList.Add throw.
            sortedList.Add(axis, axis);
        }
        return new AttributeStoreHandle(new EnumCache(measureSource, sortedList));
    }

    public object GetAttribute(int key)
    {
        // The int key is cast straight to an axis, without checking the axis table.
        Measure measure = owner.GetMeasures().GetMeasure((MeasureAxis)key);
        return MeasureConverter.ToValue(measure);
    }

    public object GetAttributeValue(int key)
    {
        return null;
    }

    public void SetAttribute(int key, object value)
    {
    }
}

/// <summary>
/// Wraps every element of a RecordRegistry in a ChartSeriesCollection built against one shared
/// ShapeContext, all at construction, and keeps a TextAnchorAdapter made from the registry's
/// factory. Data returns that same array on every call, in the order GetElements enumerates. Any
/// element that is not a ShapeContainer2 makes the foreach cast throw InvalidCastException.
/// </summary>
internal class MetafileObjectSet : IContainerInfo
{
    private readonly ElementCollectionBase[] records;
    private readonly TextAnchorAdapter anchor;

    public MetafileObjectSet(RecordRegistry registry, ShapeContext layout)
    {
        anchor = new TextAnchorAdapter(registry.GetFactory());
        records = BuildRecords(registry, layout);
    }

    public ElementCollectionBase[] Data()
    {
        return records;
    }

    public ITextAnchor Anchor()
    {
        return anchor;
    }

    private static ElementCollectionBase[] BuildRecords(RecordRegistry registry, ShapeContext layout)
    {
        System.Collections.ArrayList list = new System.Collections.ArrayList();
        foreach (ShapeContainer2 container in registry.GetElements())
        {
            list.Add(new ChartSeriesCollection(container, layout));
        }
        return (ElementCollectionBase[])list.ToArray(typeof(ElementCollectionBase));
    }
}

internal class MetafileObjectSet : spr᳘
{
    private readonly ColorSource[] records;
    private readonly TextAnchorAdapter anchor;

    public MetafileObjectSet(RecordRegistry registry, sprᾳ layout)
    {
        anchor = new TextAnchorAdapter(registry.Handles());
        records = BuildRecords(registry, layout);
    }

    public ColorSource[] Records()
    {
        return records;
    }

    public sprṴ Lookup()
    {
        return anchor;
    }

    private static ColorSource[] BuildRecords(RecordRegistry registry, sprᾳ layout)
    {
        System.Collections.ArrayList list = new System.Collections.ArrayList();
        foreach (ShapeContainer2 container in registry.Records())
        {
            list.Add(new ChartSeriesCollection(container, layout));
        }
        return (ColorSource[])list.ToArray(typeof(ColorSource));
    }
}

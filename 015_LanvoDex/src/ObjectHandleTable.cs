/// <summary>
/// Sets options from a StyleEntry built on NameResolver.tzl of the context's adnq value, and
/// answers indexed requests by picking a palette color from those options.
/// </summary>
internal class ObjectHandleTable : ChartSeriesBase
{
    public ObjectHandleTable(RenderContext2 context)
        : base(context)
    {
        SetOptions(new StyleEntry(NameResolver.tzl(context.adnq()), null, null));
    }

    internal override IChainable __n5feceb66ffc86f38d952786c(int index)
    {
        return ChartSeriesBase.PickPaletteColor(index, Options().adoz().abke());
    }
}

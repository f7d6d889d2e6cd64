/// <summary>
/// Gives a themed shape whose effects come from a static table keyed by the context's series count,
/// seeded only at key 1 with an all-null entry.
/// </summary>
class ChartStyleDefaults : ThemedShapeBase
{
    static readonly ChartItemTable DefaultItems;
    
    static ChartStyleDefaults()
    {
        DefaultItems = new ChartItemTable();
        DefaultItems.SetItem(1, new ChartStyleEntry(null, null, null));
    }

    public ChartStyleDefaults(ChartContext2 context)
        : base(context)
    {
        this.Effects(DefaultItems.GetItem(context.SeriesCount()));
    }
}

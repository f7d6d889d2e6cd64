/// <summary>
/// Chart series that takes its options from a static style table by the context's style index. The
/// static constructor fills only index 1, with an all-null entry.
/// </summary>
internal class StyleRegistry : ChartSeriesBase
{
    private static readonly StyleTable styles;

    static StyleRegistry()
    {
        StyleRegistry.styles = new StyleTable();
        StyleRegistry.styles[1] = new StyleEntry((WeightedColorSet)null, (FillStyle)null, (SimpleColorSet)null);
    }

    public StyleRegistry(RenderContext2 context) : 
            base(context)
    {
        this.SetOptions(StyleRegistry.styles[context.GetStyleIndex()]);
    }
}

/*
 * Chart style with a single table entry, key 1, which holds an all-null color reference; each
 * instance applies the entry for its context's style index.
 */
#pragma warning disable 1591


internal class EmptyThemeStyle : ChartStyle
{
    private static readonly StyleTable table;

    static EmptyThemeStyle()
    {
        table = new StyleTable();
        table.Add(1, new ColorReference(null, null, null));
    }

    public EmptyThemeStyle(ChartContext context)
        : base(context)
    {
        ApplyEntry(table.Get(context.StyleIndex()));
    }
}

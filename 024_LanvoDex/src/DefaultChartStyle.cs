/// <summary>
/// Passes iog the entry that options.agsw() picks from a shared static table, whose only entry,
/// under key 1, holds nulls.
/// </summary>
internal class DefaultChartStyle : ChartElementBase
{
    private static readonly EntryTable styleTable;

    static DefaultChartStyle()
    {
        styleTable = new EntryTable();
        styleTable.aifz(1, new SeriesEntry(null, null, null));
    }

    public DefaultChartStyle(RenderOptions options) : base(options)
    {
        iog(styleTable.aify(options.agsw()));
    }
}

/*
 * Builds a static table of theme text and fill color sets, keyed by the numbers 1, 33, 35 and 41.
 * Each instance takes its Effects from the table entry whose key equals the context's series
 * count.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes;

internal class ThemeStyles : ThemedShapeBase
{
    private static readonly ChartItemTable m_colName = new ChartItemTable();
    static ThemeStyles()
    {
        m_colName.SetItem(1, new ThemeStyleEntry(new OffsetColorSet(0, ThemeColor.Text1, SchemeColorTable.SchemeColorWithPercent(75.0)), (ColorSet)null, (ColorSetVariant)null));
        // Key 33 pairs a 75 percent Dark1 color set with a 20 percent Dark1 set. Key 35 uses the
        // scheme's accent colors in place of the second set.
        m_colName.SetItem(33, new ThemeStyleEntry(new OffsetColorSet(0, ThemeColor.Dark1, SchemeColorTable.SchemeColorWithPercent(75.0)), new ColorSet(0, ThemeColor.Dark1, SchemeColorTable.SchemeColorWithPercent(20.0)), (ColorSetVariant)null));
        m_colName.SetItem(35, new ThemeStyleEntry(new OffsetColorSet(0, ThemeColor.Dark1, SchemeColorTable.SchemeColorWithPercent(75.0)), new ColorSet(0, SchemeColorTable.AccentColors, new DmlFill[1]), (ColorSetVariant)null));
        // Key 41 has no first color set; it has only a 95 percent Dark1 set.
        m_colName.SetItem(41, new ThemeStyleEntry((OffsetColorSet)null, new ColorSet(0, ThemeColor.Dark1, SchemeColorTable.SchemeColorWithPercent(95.0)), (ColorSetVariant)null));
    }

    public ThemeStyles(ChartContext2 context) : base(context)
    {
        // The series count is used directly as the table key.
        this.Effects = m_colName.GetItem(context.SeriesCount);
    }
}

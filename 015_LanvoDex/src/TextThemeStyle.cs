/*
 * Chart style whose static table maps style indexes to text color references based on the Text1,
 * Dark1 and Light1 theme colors. The table is filled once per type, and each instance applies the
 * entry for its context's style index.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes;

#pragma warning disable 1591


internal class TextThemeStyle : ChartStyle
{
    private static readonly StyleTable table;

    static TextThemeStyle()
    {
        table = new StyleTable();
        table.Add(1, new ColorReference(new ColorRef(0, ThemeColor.Text1, null), null, null));
        table.Add(33, new ColorReference(new ColorRef(0, ThemeColor.Dark1, null), null, null));
        // Only key 35 adds a 25 percent offset to Dark1.
        table.Add(35, new ColorReference(new ColorRef(0, ThemeColor.Dark1, ThemePalette.CreatePercentOffset(25.0)), null, null));
        table.Add(41, new ColorReference(new ColorRef(0, ThemeColor.Light1, null), null, null));
    }

    public TextThemeStyle(ChartContext context)
        : base(context)
    {
        ApplyEntry(table.Get(context.StyleIndex()));
    }
}

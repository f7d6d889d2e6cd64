/*
 * Maps a chart color index to a theme color: a static table, built once, links three indices to
 * the Text1, Dark1 and Light1 theme colors, and the constructor applies the entry looked up for
 * the context's color index.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes;

internal class ThemeColorMapping : ChartDataSeries
{
    private static readonly ColorMapTable colorMap;

    static ThemeColorMapping()
    {
        colorMap = new ColorMapTable();
        colorMap.Add(1, new ColorMapEntry(new ThemeColorSpec(0, ThemeColor.Text1, null)));
        colorMap.Add(33, new ColorMapEntry(new ThemeColorSpec(0, ThemeColor.Dark1, null)));
        colorMap.Add(41, new ColorMapEntry(new ThemeColorSpec(0, ThemeColor.Light1, null)));
    }

    public ThemeColorMapping(RenderContext3 context) : base(context)
    {
        ApplyColor(colorMap.Lookup(context.GetColorIndex()));
    }
}

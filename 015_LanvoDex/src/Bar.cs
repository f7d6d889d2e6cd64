/*
 * Picks a default legend-key font by the chart's drawing ID from a static table, so IDs 1, 33 and
 * 41 get a Text1, Dark1 or Light1 theme-coloured font.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes;

internal class Bar : ChartStyle
{
    static readonly HashMapInt LEGEND_KEY_COLOR_MAP;

    static Bar()
    {
        LEGEND_KEY_COLOR_MAP = new HashMapInt();
        LEGEND_KEY_COLOR_MAP.Put(1, new DmlDefaultFont(new Font(0, ThemeColor.Text1, (ColorModifiers)null)));
        LEGEND_KEY_COLOR_MAP.Put(33, new DmlDefaultFont(new Font(0, ThemeColor.Dark1, (ColorModifiers)null)));
        LEGEND_KEY_COLOR_MAP.Put(41, new DmlDefaultFont(new Font(0, ThemeColor.Light1, (ColorModifiers)null)));
    }

    public Bar(ChartContext document) : base(document)
    {
        this.SetFont(LEGEND_KEY_COLOR_MAP.Get(document.GetDrawingID()));
    }
}

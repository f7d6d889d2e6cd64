/*
 * Builds one static table of four style entries, at keys 1, 33, 35 and 41, when the type is first
 * used, so that all instances share it. Each instance looks up the key that its render context's
 * adnq() returns and passes that entry to SetOptions. Entry 35 fills from the accent color set
 * instead of one theme color, and entries 1 and 41 leave some parts null.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes;

internal class ThemeStyleEntry : ChartSeriesBase
{
    private static readonly StyleTable styles;
    static ThemeStyleEntry()
    {
        styles = new StyleTable();
        styles[1] = new StyleEntry(new WeightedColorSet(0, ThemeColor.Text1, ThemeTints.CreateBrightness(75)), null, null);
        styles[33] = new StyleEntry(new WeightedColorSet(0, ThemeColor.Dark1, ThemeTints.CreateBrightness(75)),
            new FillStyle(0, ThemeColor.Dark1, ThemeTints.CreateBrightness(20)), null);
        styles[35] = new StyleEntry(new WeightedColorSet(0, ThemeColor.Dark1, ThemeTints.CreateBrightness(75)),
            new FillStyle(0, ThemeTints.AccentColors, new[] { ThemeTints.CreateBrightness(15) }), null);
        styles[41] = new StyleEntry(null, new FillStyle(0, ThemeColor.Dark1, ThemeTints.CreateBrightness(95)), null);
    }

    /// <summary>
    /// Which entry is used depends entirely on the context; what the table does for a key it lacks
    /// depends on StyleTable.
    /// </summary>
    public ThemeStyleEntry(RenderContext2 context)
        : base(context)
    {
        this.SetOptions(styles[context.adnq()]);
    }
}

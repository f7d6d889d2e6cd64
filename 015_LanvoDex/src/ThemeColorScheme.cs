/*
 * Picks a style entry from a static table by the render context's scheme color and applies it as
 * this series' options. The table is built once and fills only indexes 1, 33 and 41.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes;

internal class ThemeColorScheme : ChartSeriesBase
{
    private static readonly StyleTable BlackWhite1Fill;

    static ThemeColorScheme()
    {
        BlackWhite1Fill = new StyleTable();
        BlackWhite1Fill[1] = new StyleEntry(new WeightedColorSet(0, ThemeColor.Text1, null));
        BlackWhite1Fill[33] = new StyleEntry(new WeightedColorSet(0, ThemeColor.Dark1, null));
        BlackWhite1Fill[41] = new StyleEntry(new WeightedColorSet(0, ThemeColor.Light1, null));
    }

    public ThemeColorScheme(RenderContext2 renderContext) : base(renderContext)
    {
        SetOptions(BlackWhite1Fill[renderContext.SchemeColor]);
    }
}

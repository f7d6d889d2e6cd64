/*
 * Shape style whose theme color is taken from a static table keyed by the render context's
 * document index. Keys 1, 33 and 41 map to the Text1, Dark1 and Light1 theme colors with no
 * modifier. The static constructor builds the table once, and every instance shares it.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes;

internal class ThemeColorFill2 : ShapeStyleBase
{
    private static readonly ChartItemTable colorTable =
        new ChartItemTable();

    static ThemeColorFill2()
    {
        colorTable.Add(1, new ChartReferences(
            new ScaledThemeColorGroup(0,
            ThemeColor.Text1, (ColorModifier)null)));
        colorTable.Add(33, new ChartReferences(
            new ScaledThemeColorGroup(0,
            ThemeColor.Dark1, (ColorModifier)null)));
        colorTable.Add(41, new ChartReferences(
            new ScaledThemeColorGroup(0,
            ThemeColor.Light1, (ColorModifier)null)));
    }
    public ThemeColorFill2(ChartRenderContext context)
        : base(context)
    {
        this.Theme(
            ThemeColorFill2.colorTable.Get(context.DocumentIndex()));
    }
}

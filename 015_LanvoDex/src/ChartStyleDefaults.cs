/*
 * Supplies shape style defaults whose theme entry is looked up by the render context's document
 * index in one shared static table.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes;

internal class ChartStyleDefaults : ShapeStyleBase
{
    private static readonly ChartItemTable styleTable;

    static ChartStyleDefaults()
    {
        // The table is filled once, before first use. Keys 1 and 41 each map to a theme colour
        // group with a lighter modifier, 50 and 90 respectively, and no other references.
        styleTable = new ChartItemTable();
        styleTable.afcw(1, new ChartReferences(new ScaledThemeColorGroup(0, ThemeColor.Text1, (ColorModifier)ThemeColorPalette.CreateLighterColor(50.0)), null, null));
        styleTable.afcw(41, new ChartReferences(new ScaledThemeColorGroup(0, ThemeColor.Dark1, (ColorModifier)ThemeColorPalette.CreateLighterColor(90.0)), null, null));
    }

    public ChartStyleDefaults(ChartRenderContext context)
        : base(context)
    {
        // The theme entry is chosen per instance from the context's document index.
        Theme(styleTable.afcw(context.DocumentIndex()));
    }
}

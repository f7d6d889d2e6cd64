/*
 * Builds one static table keyed by style number, where each entry fills only the second reference
 * slot with a theme color. Each instance themes itself with the entry for the context's document
 * index.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes;

internal class DefaultColorScheme : ShapeStyleBase
{
    private static readonly ChartItemTable items;

    static DefaultColorScheme()
    {
        items = new ChartItemTable();
        items.SetItem(1, new ChartReferences(null, new ThemeColorGroup(0, ThemeColor.Background1, ThemeColorPalette.CreateLighterColor(20d)), null));
        items.SetItem(33, new ChartReferences(null, new ThemeColorGroup(0, ThemeColor.Dark1, ThemeColorPalette.CreateLighterColor(20d)), null));
        // Accent colors take consecutive keys starting at 35, in array order, and each one is
        // lightened by 20 like keys 1 and 33.
        for (int i = 0; i < ThemeColorPalette.AccentColors.Length; i++)
        {
            items.SetItem(35 + i, new ChartReferences(null, new ThemeColorGroup(0, ThemeColorPalette.AccentColors[i], ThemeColorPalette.CreateLighterColor(20d)), null));
        }
        // Key 41 applies Dark1 with a lightening of 95 instead of 20.
        items.SetItem(41, new ChartReferences(null, new ThemeColorGroup(0, ThemeColor.Dark1, ThemeColorPalette.CreateLighterColor(95d)), null));
    }

    public DefaultColorScheme(ChartRenderContext context) : base(context)
    {
        Theme(items.GetItem(context.DocumentIndex()));
    }
}

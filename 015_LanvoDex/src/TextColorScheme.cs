/*
 * Themes a shape style from a static table keyed by style number. Each entry fills only the first
 * reference slot, with a text color.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes;

internal class TextColorScheme : ShapeStyleBase
{
    private static readonly ChartItemTable items;

    static TextColorScheme()
    {
        items = new ChartItemTable();
        items.SetItem(1, new ChartReferences(new ScaledThemeColorGroup(0, ThemeColor.Text1, null), null, null));
        items.SetItem(33, new ChartReferences(new ScaledThemeColorGroup(0, ThemeColor.Dark1, null), null, null));
        // Key 35 is the only entry with a modifier, darkening Dark1 by 25. The other keys leave
        // the modifier null.
        items.SetItem(35, new ChartReferences(new ScaledThemeColorGroup(0, ThemeColor.Dark1, ThemeColorPalette.CreateDarkerColor(25d)), null, null));
        items.SetItem(41, new ChartReferences(new ScaledThemeColorGroup(0, ThemeColor.Light1, null), null, null));
    }

    public TextColorScheme(ChartRenderContext context) : base(context)
    {
        Theme(items.GetItem(context.DocumentIndex()));
    }
}

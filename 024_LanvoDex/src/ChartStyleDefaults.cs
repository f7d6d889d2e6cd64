/*
 * Holds a static colour table, filled once by the static constructor and shared by all instances,
 * with theme colours under keys 1 and 41; each instance picks the entry for its context.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes;

internal class ChartStyleDefaults : FillStyle
{
    private static readonly ColorDictionary defaultColors = new ColorDictionary();

    static ChartStyleDefaults()
    {
        defaultColors.aiyz(1, new StyleEntry(new ColorReference(0, ThemeColor.Text1, ThemeColorPalettes.PercentToTint(50.0)), null, null));
        defaultColors.aiyz(41, new StyleEntry(new ColorReference(0, ThemeColor.Dark1, ThemeColorPalettes.PercentToTint(90.0)), null, null));
    }

    public ChartStyleDefaults(ChartContext context)
        : base(context)
    {
        // Looks up the entry for context.ahlv() with aiyy and hands the result to jgq.
        this.jgq(ChartStyleDefaults.defaultColors.aiyy(context.ahlv()));
    }
}

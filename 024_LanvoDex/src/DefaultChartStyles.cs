/*
 * Builds a static table of style entries keyed by number, once. Key 1 holds an empty entry, 33
 * holds Dark1 tinted by PercentToTint(20.0), and each accent colour gets the same tint from 35
 * upward. Key 41 holds Dark1 at PercentToTint(95.0).
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes;
internal class DefaultChartStyles : FillStyle
{
    private static readonly ColorDictionary styles;
    static DefaultChartStyles()
    {
        styles = new ColorDictionary();
        styles.aiyz(1, new StyleEntry(null, null, null));
        styles.aiyz(33, new StyleEntry(null, new ColorFill(0, ThemeColor.Dark1, (ChartAxis2)ThemeColorPalettes.PercentToTint(20.0)), null));
        for (int index = 0; index < ThemeColorPalettes.AccentColors.Length; index++)
        {
            styles.aiyz(0x23 + index, new StyleEntry(null, new ColorFill(0, ThemeColorPalettes.AccentColors[index], (ChartAxis2)ThemeColorPalettes.PercentToTint(20.0)), null));
        }
        styles.aiyz(0x29, new StyleEntry(null, new ColorFill(0, ThemeColor.Dark1, (ChartAxis2)ThemeColorPalettes.PercentToTint(95.0)), null));
    }
    public DefaultChartStyles(ChartContext context) : base(context)
    {
        // Picks the entry for the key the context reports and hands it to the base class.
        jgq(styles.aiyy(context.ahlv()));
    }

}

/*
 * Chart style whose static table maps style indexes to color references built from theme colors at
 * a 20 percent amount, plus key 41, which uses Dark1 at 95 percent. The table is filled once per
 * type, and each instance applies the entry for its context's style index.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes;

#pragma warning disable 1591


internal class LightThemeStyle : ChartStyle
{
    private static readonly StyleTable table;

    static LightThemeStyle()
    {
        table = new StyleTable();
        table.Add(1, new ColorReference(null, new ColorSchemeGroup(0, ThemeColor.Background1, ThemePalette.CreatePercentAmount(20.0)), null));
        table.Add(33, new ColorReference(null, new ColorSchemeGroup(0, ThemeColor.Dark1, ThemePalette.CreatePercentAmount(20.0)), null));
        // Accent colors take consecutive keys starting at 35, in palette order.
        for (int i = 0; i < ThemePalette.AccentThemeColors.Length; i++)
        {
            table.Add(35 + i, new ColorReference(null, new ColorSchemeGroup(0, ThemePalette.AccentThemeColors[i], ThemePalette.CreatePercentAmount(20.0)), null));
        }

        table.Add(41, new ColorReference(null, new ColorSchemeGroup(0, ThemeColor.Dark1, ThemePalette.CreatePercentAmount(95.0)), null));
    }

    public LightThemeStyle(ChartContext context)
        : base(context)
    {
        ApplyEntry(table.Get(context.StyleIndex()));
    }
}

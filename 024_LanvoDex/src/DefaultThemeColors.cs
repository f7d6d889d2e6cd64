/*
 * Builds one static table, shared by every instance, that maps integer keys to theme-color
 * entries, each built with a value from ThemePalette.lie. Each instance looks up the entry for its
 * style's agsx key and passes it to the inherited ioh.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes;
internal class DefaultThemeColors : ChartFontSettings
{
    private static readonly ColorTable colorTable;
    static DefaultThemeColors()
    {
        colorTable = new ColorTable();
        colorTable.aiga(1, new ColorEntry(null, new ColorValue2(0, ThemeColor.Background1, ThemePalette.lie(20d)), null));
        colorTable.aiga(33, new ColorEntry(null, new ColorValue2(0, ThemeColor.Dark1, ThemePalette.lie(20d)), null));
        // Keys run from 35, one per ThemePalette.lhu entry, so six entries would take keys 35 to
        // 40, just below key 41.
        for (int idx = 0; idx < ThemePalette.lhu.Length; idx++)
        {
            colorTable.aiga(35 + idx, new ColorEntry(null, new ColorValue2(0, ThemePalette.lhu[idx], ThemePalette.lie(20d)), null));
        }
        colorTable.aiga(41, new ColorEntry(null, new ColorValue2(0, ThemeColor.Dark1, ThemePalette.lie(95d)), null));
    }
    public DefaultThemeColors(ChartStyle A_0) : base(A_0)
    {
        ioh(colorTable.aifz(A_0.agsx()));
    }
}

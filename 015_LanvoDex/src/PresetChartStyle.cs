/*
 * Chooses theme references for a chart from a fixed table of presets keyed by DocumentIndex. The
 * table is filled once, with entries 1, 33, 35 and 41, and each constructor looks up its context's
 * index in it.
 */
using System;

using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal class PresetChartStyle : ShapeStyleBase {
    /// <summary>
    /// An immediately invoked lambda fills the table by calling afcw with a key and a
    /// ChartReferences value, and it runs once for the type.
    /// </summary>
    private static readonly ChartItemTable presets = new Func<ChartItemTable>(() => { var table = new ChartItemTable(); table.afcw(1, new ChartReferences(new ScaledThemeColorGroup(0, LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor.Text1, ThemeColorPalette.CreateLighterColor(75)), null, null)); table.afcw(33, new ChartReferences(new ScaledThemeColorGroup(0, LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor.Dark1, ThemeColorPalette.CreateLighterColor(75)), new ThemeColorGroup(0, LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor.Dark1, ThemeColorPalette.CreateLighterColor(20)), null)); table.afcw(35, new ChartReferences(new ScaledThemeColorGroup(0, LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor.Dark1, ThemeColorPalette.CreateLighterColor(75)), new ThemeColorGroup(0, ThemeColorPalette.AccentColors, new ColorModifier[1]), null)); table.afcw(41, new ChartReferences(null, new ThemeColorGroup(0, LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor.Dark1, ThemeColorPalette.CreateLighterColor(95)), null)); return table; }).Invoke();
    public PresetChartStyle(ChartRenderContext context) : base(context) => this.Theme = presets.afcw(context.DocumentIndex);
    /// <summary>
    /// An explicit static constructor, even an empty one, removes beforefieldinit, so the presets
    /// initializer runs when the type is first used.
    /// </summary>
    static PresetChartStyle() { }
}

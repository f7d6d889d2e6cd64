/*
 * Supplies a chart's theme references from a fixed table chosen by document index. The static
 * constructor fills one ChartItemTable, shared by all instances, with 18 entries, each a
 * ChartReferences of three theme color groups passed to afcw with an integer key. The instance
 * constructor passes context.DocumentIndex() to the one-argument afcw overload and hands the
 * result to Theme.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes;

internal class ChartStyleProvider : ShapeStyleBase
{
	/// <summary>
	/// Keys come in runs of three (1-3, 9-11, 17-19, 25-27, 33-35, 41-43). Within each run only the
	/// third entry draws on ThemeColorPalette.AccentColors: in its first group for 35 and in its
	/// second group for the others.
	/// </summary>
	private static readonly ChartItemTable styles;

	static ChartStyleProvider()
	{
		styles = new ChartItemTable();
		// Entries 1-11 set the first group to Text1 with index 0; from 17 on it is null except
		// 33-35, which use Dark1 or accent colors. The third group is null for 1-3 and 33-35;
		// elsewhere it carries index 0 (9-11), 1 (17-19) or 2 (25-27, 41-43).
		styles.afcw(1, new ChartReferences(new ScaledThemeColorGroup(0, ThemeColor.Text1, null), new ThemeColorGroup(0, ThemeColor.Dark1, ThemeColorPalette.CreateLighterColor(25.0)), null));
		styles.afcw(2, new ChartReferences(new ScaledThemeColorGroup(0, ThemeColor.Text1, null), new ThemeColorGroup(0, ThemeColor.Dark1, ThemeColorPalette.CreateLighterColor(5.0)), null));
		styles.afcw(3, new ChartReferences(new ScaledThemeColorGroup(0, ThemeColor.Text1, null), new ThemeColorGroup(0, ThemeColorPalette.AccentColors, ThemeColorPalette.CreateDarkerColor(25.0)), null));
		styles.afcw(9, new ChartReferences(new ScaledThemeColorGroup(0, ThemeColor.Text1, null), new ThemeColorGroup(0, ThemeColor.Dark1, ThemeColorPalette.CreateLighterColor(25.0)), new DefaultThemeColorGroup(0, ThemeColor.Dark1, null)));
		styles.afcw(10, new ChartReferences(new ScaledThemeColorGroup(0, ThemeColor.Text1, null), new ThemeColorGroup(0, ThemeColor.Dark1, ThemeColorPalette.CreateLighterColor(5.0)), new DefaultThemeColorGroup(0, ThemeColor.Dark1, null)));
		styles.afcw(11, new ChartReferences(new ScaledThemeColorGroup(0, ThemeColor.Text1, null), new ThemeColorGroup(0, ThemeColorPalette.AccentColors, ThemeColorPalette.CreateLighterColor(25.0)), new DefaultThemeColorGroup(0, ThemeColor.Dark1, null)));
		// Example: key 18 gives no first group, a second group of ThemeColorGroup(2, Dark1,
		// CreateLighterColor(5.0)) and a third of DefaultThemeColorGroup(1, Dark1, null).
		styles.afcw(17, new ChartReferences(null, new ThemeColorGroup(2, ThemeColor.Dark1, ThemeColorPalette.CreateLighterColor(25.0)), new DefaultThemeColorGroup(1, ThemeColor.Dark1, null)));
		styles.afcw(18, new ChartReferences(null, new ThemeColorGroup(2, ThemeColor.Dark1, ThemeColorPalette.CreateLighterColor(5.0)), new DefaultThemeColorGroup(1, ThemeColor.Dark1, null)));
		styles.afcw(19, new ChartReferences(null, new ThemeColorGroup(2, ThemeColorPalette.AccentColors, ThemeColorPalette.CreateLighterColor(25.0)), new DefaultThemeColorGroup(1, ThemeColor.Dark1, null)));
		styles.afcw(25, new ChartReferences(null, new ThemeColorGroup(2, ThemeColor.Dark1, ThemeColorPalette.CreateLighterColor(25.0)), new DefaultThemeColorGroup(2, ThemeColor.Dark1, null)));
		styles.afcw(26, new ChartReferences(null, new ThemeColorGroup(2, ThemeColor.Dark1, ThemeColorPalette.CreateLighterColor(5.0)), new DefaultThemeColorGroup(2, ThemeColor.Dark1, null)));
		styles.afcw(27, new ChartReferences(null, new ThemeColorGroup(2, ThemeColorPalette.AccentColors, ThemeColorPalette.CreateLighterColor(25.0)), new DefaultThemeColorGroup(2, ThemeColor.Dark1, null)));
		styles.afcw(33, new ChartReferences(new ScaledThemeColorGroup(0, ThemeColor.Dark1, null), new ThemeColorGroup(0, ThemeColor.Light1, null), null));
		styles.afcw(34, new ChartReferences(new ScaledThemeColorGroup(0, ThemeColor.Dark1, null), new ThemeColorGroup(0, ThemeColor.Light1, null), null));
		styles.afcw(35, new ChartReferences(new ScaledThemeColorGroup(0, ThemeColorPalette.AccentColors, ThemeColorPalette.CreateLighterColor(25.0)), new ThemeColorGroup(0, ThemeColor.Light1, null), null));
		styles.afcw(41, new ChartReferences(null, new ThemeColorGroup(2, ThemeColor.Dark1, ThemeColorPalette.CreateLighterColor(25.0)), new DefaultThemeColorGroup(2, ThemeColor.Dark1, null)));
		styles.afcw(42, new ChartReferences(null, new ThemeColorGroup(2, ThemeColor.Light1, null), new DefaultThemeColorGroup(2, ThemeColor.Dark1, null)));
		styles.afcw(43, new ChartReferences(null, new ThemeColorGroup(2, ThemeColorPalette.AccentColors, ThemeColorPalette.CreateLighterColor(25.0)), new DefaultThemeColorGroup(2, ThemeColor.Dark1, null)));
	}

	public ChartStyleProvider(ChartRenderContext context)
		: base(context)
	{
		// The lookup runs for each instance, but the table is built only once, by the static
		// constructor, before the class is first used.
		this.Theme(styles.afcw(context.DocumentIndex()));
	}
}

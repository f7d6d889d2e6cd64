/// <summary>
/// Supplies a ShapeStyleBase with color references chosen by the context's DocumentIndex from a
/// fixed table of 18 entries. A static constructor fills the table once, before the type is first
/// used, and every instance shares it. Each instance constructor then looks up its entry and hands
/// it to Theme. Each entry is a ChartReferences of three parts: an optional ScaledThemeColorGroup,
/// a ThemeColorGroup and an optional DefaultThemeColorGroup.
/// </summary>
internal class ThemeColorStyleTable : ShapeStyleBase
{
	private static readonly ChartItemTable styleTable;

	static ThemeColorStyleTable()
	{
		styleTable = new ChartItemTable();
		// Keys come in runs of three: 1–3, 9–11, 17–19, 25–27, 33–35 and 41–43. Within a run, the
		// middle group moves from Dark1 lightened by 85, to Dark1 lightened by 95, to the accent
		// colors darkened by 25. Key 42 is the exception, using Dark1 with no modifier.
		styleTable.Add(1, new ChartReferences(new ScaledThemeColorGroup(0, LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor.Text1, null), new ThemeColorGroup(0, LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor.Dark1, ThemeColorPalette.CreateLighterColor(85.0)), null));
		styleTable.Add(2, new ChartReferences(new ScaledThemeColorGroup(0, LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor.Text1, null), new ThemeColorGroup(0, LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor.Dark1, ThemeColorPalette.CreateLighterColor(95.0)), null));
		styleTable.Add(3, new ChartReferences(new ScaledThemeColorGroup(0, LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor.Text1, null), new ThemeColorGroup(0, ThemeColorPalette.AccentColors, ThemeColorPalette.CreateDarkerColor(25.0)), null));
		// Keys 9–11 repeat 1–3 and add a third part: a DefaultThemeColorGroup of Dark1 with first
		// argument 0.
		styleTable.Add(9, new ChartReferences(new ScaledThemeColorGroup(0, LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor.Text1, null), new ThemeColorGroup(0, LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor.Dark1, ThemeColorPalette.CreateLighterColor(85.0)), new DefaultThemeColorGroup(0, LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor.Dark1, null)));
		styleTable.Add(10, new ChartReferences(new ScaledThemeColorGroup(0, LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor.Text1, null), new ThemeColorGroup(0, LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor.Dark1, ThemeColorPalette.CreateLighterColor(95.0)), new DefaultThemeColorGroup(0, LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor.Dark1, null)));
		styleTable.Add(11, new ChartReferences(new ScaledThemeColorGroup(0, LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor.Text1, null), new ThemeColorGroup(0, ThemeColorPalette.AccentColors, ThemeColorPalette.CreateDarkerColor(25.0)), new DefaultThemeColorGroup(0, LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor.Dark1, null)));
		// From key 17 on, the first part is null and the middle group's first argument is 2
		// instead of 0. The third part's first argument is 1 for 17–19 and 2 for 25–27 and 41–43.
		styleTable.Add(17, new ChartReferences(null, new ThemeColorGroup(2, LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor.Dark1, ThemeColorPalette.CreateLighterColor(85.0)), new DefaultThemeColorGroup(1, LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor.Dark1, null)));
		styleTable.Add(18, new ChartReferences(null, new ThemeColorGroup(2, LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor.Dark1, ThemeColorPalette.CreateLighterColor(95.0)), new DefaultThemeColorGroup(1, LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor.Dark1, null)));
		styleTable.Add(19, new ChartReferences(null, new ThemeColorGroup(2, ThemeColorPalette.AccentColors, ThemeColorPalette.CreateDarkerColor(25.0)), new DefaultThemeColorGroup(1, LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor.Dark1, null)));
		styleTable.Add(25, new ChartReferences(null, new ThemeColorGroup(2, LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor.Dark1, ThemeColorPalette.CreateLighterColor(85.0)), new DefaultThemeColorGroup(2, LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor.Dark1, null)));
		styleTable.Add(26, new ChartReferences(null, new ThemeColorGroup(2, LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor.Dark1, ThemeColorPalette.CreateLighterColor(95.0)), new DefaultThemeColorGroup(2, LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor.Dark1, null)));
		styleTable.Add(27, new ChartReferences(null, new ThemeColorGroup(2, ThemeColorPalette.AccentColors, ThemeColorPalette.CreateDarkerColor(25.0)), new DefaultThemeColorGroup(2, LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor.Dark1, null)));
		// Keys 33–35 return to a scaled first part with no third part. For 33 and 34, the scaled
		// group is based on Dark1 rather than Text1.
		styleTable.Add(33, new ChartReferences(new ScaledThemeColorGroup(0, LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor.Dark1, null), new ThemeColorGroup(0, LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor.Dark1, ThemeColorPalette.CreateLighterColor(85.0)), null));
		styleTable.Add(34, new ChartReferences(new ScaledThemeColorGroup(0, LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor.Dark1, null), new ThemeColorGroup(0, LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor.Dark1, ThemeColorPalette.CreateLighterColor(95.0)), null));
		// Key 35 is the only entry whose scaled group uses the accent colors, lightened by 25, and
		// it is paired with the accent colors darkened by 25.
		styleTable.Add(35, new ChartReferences(new ScaledThemeColorGroup(0, ThemeColorPalette.AccentColors, ThemeColorPalette.CreateLighterColor(25.0)), new ThemeColorGroup(0, ThemeColorPalette.AccentColors, ThemeColorPalette.CreateDarkerColor(25.0)), null));
		// Key 41 repeats key 25 in every argument, and key 43 likewise repeats key 27.
		styleTable.Add(41, new ChartReferences(null, new ThemeColorGroup(2, LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor.Dark1, ThemeColorPalette.CreateLighterColor(85.0)), new DefaultThemeColorGroup(2, LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor.Dark1, null)));
		styleTable.Add(42, new ChartReferences(null, new ThemeColorGroup(2, LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor.Dark1, null), new DefaultThemeColorGroup(2, LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor.Dark1, null)));
		styleTable.Add(43, new ChartReferences(null, new ThemeColorGroup(2, ThemeColorPalette.AccentColors, ThemeColorPalette.CreateDarkerColor(25.0)), new DefaultThemeColorGroup(2, LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor.Dark1, null)));
	}

	public ThemeColorStyleTable(ChartRenderContext context)
		: base(context)
	{
		// Worked example: DocumentIndex 10 selects a Text1 scaled group, Dark1 lightened by 95
		// with first argument 0, and a default Dark1 group with first argument 0. Only the 18 keys
		// above are added, so any other index reaches Get with no entry placed for it here.
		Theme(styleTable.Get(context.DocumentIndex()));
	}
}

/*
 * Gives a themed shape its outline colors from a static table keyed by the context's SeriesCount.
 * Entries exist for keys 1, 33, 35 and 41.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes;

internal class OutlinedThemeColors : ThemedShapeBase
{
	private static readonly ChartItemTable Styles;

	static OutlinedThemeColors()
	{
		Styles = new ChartItemTable();
		Styles.SetItem(1, new sprἪ(new OffsetColorSet(0, ThemeColor.Text1, null), null, null));
		Styles.SetItem(33, new sprἪ(new OffsetColorSet(0, ThemeColor.Dark1, null), null, null));
		// Unlike key 33, key 35 adds the ColorWithPercent(25.0) modifier to Dark1.
		Styles.SetItem(35, new sprἪ(new OffsetColorSet(0, ThemeColor.Dark1, (sprḧ)SchemeColorTable.ColorWithPercent(25.0)), null, null));
		Styles.SetItem(41, new sprἪ(new OffsetColorSet(0, ThemeColor.Light1, null), null, null));
	}

	public OutlinedThemeColors(ChartContext2 context)
		: base(context)
	{
		// The static constructor fills the table once, before any instance reaches this lookup.
		Effects(Styles.GetItem(context.SeriesCount()));
	}
}

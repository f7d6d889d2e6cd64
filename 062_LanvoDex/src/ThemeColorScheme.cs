/*
 * Applies a theme style chosen from a static table, keyed by the context's series count. The
 * static constructor fills the table once.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes;

internal class ThemeColorScheme : ThemedShapeBase
{
	private static readonly ChartItemTable Styles;

	public ThemeColorScheme(ChartContext2 context) : base(context)
	{
		this.Effects(ThemeColorScheme.Styles.GetItem(context.SeriesCount()));
	}

	static ThemeColorScheme()
	{
		ThemeColorScheme.Styles = new ChartItemTable();
		// Key 1 uses Text1 at a scheme percent of 50, and key 41 uses Dark1 at 90.
		ThemeColorScheme.Styles.SetItem(1, new sprἪ(new OffsetColorSet(0, ThemeColor.Text1, SchemeColorTable.SchemeColorWithPercent(50.0)), null, default(ColorSetVariant)));
		ThemeColorScheme.Styles.SetItem(41, new sprἪ(new OffsetColorSet(0, ThemeColor.Dark1, SchemeColorTable.SchemeColorWithPercent(90.0)), null, default(ColorSetVariant)));
	}
}

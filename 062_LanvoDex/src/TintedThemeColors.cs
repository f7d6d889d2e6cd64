/*
 * Chooses a tinted fill for a themed shape by SeriesCount from a static table. Key 1 uses
 * Background1 and key 33 Dark1, both at 20 percent. Keys from 35 upward take one ees color each,
 * and key 41 uses Dark1 at 95 percent.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes;

internal class TintedThemeColors : ThemedShapeBase
{
	private static readonly ChartItemTable Styles;

	static TintedThemeColors()
	{
		Styles = new ChartItemTable();
		Styles.SetItem(1, new sprἪ(null, new ColorSet(0, ThemeColor.Background1, (sprḧ)SchemeColorTable.SchemeColorWithPercent(20.0)), null));
		Styles.SetItem(33, new sprἪ(null, new ColorSet(0, ThemeColor.Dark1, (sprḧ)SchemeColorTable.SchemeColorWithPercent(20.0)), null));
		// Each ees color goes to key 35 + i, so a six-entry array fills keys 35 through 40.
		for (int i = 0; i < SchemeColorTable.ees.Length; i++)
		{
			Styles.SetItem(35 + i, new sprἪ(null, new ColorSet(0, SchemeColorTable.ees[i], (sprḧ)SchemeColorTable.SchemeColorWithPercent(20.0)), null));
		}
		Styles.SetItem(41, new sprἪ(null, new ColorSet(0, ThemeColor.Dark1, (sprḧ)SchemeColorTable.SchemeColorWithPercent(95.0)), null));
	}

	public TintedThemeColors(ChartContext2 context)
		: base(context)
	{
		Effects(Styles.GetItem(context.SeriesCount()));
	}
}

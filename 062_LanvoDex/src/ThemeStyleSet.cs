/*
 * Maps chart style numbers to fixed sprἪ colour setups and assigns the matching one to Effects
 * when an instance is made. The table is built once in the static constructor and shared by all
 * instances, and the instance constructor only looks up an entry keyed by the context's
 * SeriesCount. The keys come in groups of three starting at 1, 9, 17, 25, 33 and 41. In each
 * group, the third entry takes accent colours where the first two take Dark1.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes;

internal class ThemeStyleSet : ThemedShapeBase
{
	/// <summary>
	/// Holds entries for 18 keys only; a lookup for any other number gets whatever
	/// ChartItemTable.GetItem returns for a missing key.
	/// </summary>
	private static readonly ChartItemTable styles;

	static ThemeStyleSet()
	{
		styles = new ChartItemTable();
		// Each entry takes an optional first colour set, a main ColorSet and an optional variant;
		// in each group, the first two keys differ only in the percentage given to Dark1, 85
		// against 95.
		styles.SetItem(1, new sprἪ(new OffsetColorSet(0, ThemeColor.Text1, null), new ColorSet(0, ThemeColor.Dark1, SchemeColorTable.SchemeColorWithPercent(85.0)), null));
		styles.SetItem(2, new sprἪ(new OffsetColorSet(0, ThemeColor.Text1, null), new ColorSet(0, ThemeColor.Dark1, SchemeColorTable.SchemeColorWithPercent(95.0)), null));
		styles.SetItem(3, new sprἪ(new OffsetColorSet(0, ThemeColor.Text1, null), new ColorSet(0, SchemeColorTable.AccentColors, SchemeColorTable.ColorWithPercent(25.0)), null));
		// Keys 9 to 11 repeat keys 1 to 3 but add a variant with leading number 0.
		styles.SetItem(9, new sprἪ(new OffsetColorSet(0, ThemeColor.Text1, null), new ColorSet(0, ThemeColor.Dark1, SchemeColorTable.SchemeColorWithPercent(85.0)), new ColorSetVariant(0, ThemeColor.Dark1, null)));
		styles.SetItem(10, new sprἪ(new OffsetColorSet(0, ThemeColor.Text1, null), new ColorSet(0, ThemeColor.Dark1, SchemeColorTable.SchemeColorWithPercent(95.0)), new ColorSetVariant(0, ThemeColor.Dark1, null)));
		styles.SetItem(11, new sprἪ(new OffsetColorSet(0, ThemeColor.Text1, null), new ColorSet(0, SchemeColorTable.AccentColors, SchemeColorTable.ColorWithPercent(25.0)), new ColorSetVariant(0, ThemeColor.Dark1, null)));
		// From key 17 on, the first colour set is null and the main ColorSet's leading number is 2
		// instead of 0; the variant's leading number is 1 here and 2 for keys 25 to 27 and 41 to
		// 43.
		styles.SetItem(17, new sprἪ(null, new ColorSet(2, ThemeColor.Dark1, SchemeColorTable.SchemeColorWithPercent(85.0)), new ColorSetVariant(1, ThemeColor.Dark1, null)));
		styles.SetItem(18, new sprἪ(null, new ColorSet(2, ThemeColor.Dark1, SchemeColorTable.SchemeColorWithPercent(95.0)), new ColorSetVariant(1, ThemeColor.Dark1, null)));
		styles.SetItem(19, new sprἪ(null, new ColorSet(2, SchemeColorTable.AccentColors, SchemeColorTable.ColorWithPercent(25.0)), new ColorSetVariant(1, ThemeColor.Dark1, null)));
		styles.SetItem(25, new sprἪ(null, new ColorSet(2, ThemeColor.Dark1, SchemeColorTable.SchemeColorWithPercent(85.0)), new ColorSetVariant(2, ThemeColor.Dark1, null)));
		styles.SetItem(26, new sprἪ(null, new ColorSet(2, ThemeColor.Dark1, SchemeColorTable.SchemeColorWithPercent(95.0)), new ColorSetVariant(2, ThemeColor.Dark1, null)));
		styles.SetItem(27, new sprἪ(null, new ColorSet(2, SchemeColorTable.AccentColors, SchemeColorTable.ColorWithPercent(25.0)), new ColorSetVariant(2, ThemeColor.Dark1, null)));
		// Keys 33 and 34 use Dark1 rather than Text1 in the first colour set, while key 35 takes
		// accent colours with a 25 percent value there.
		styles.SetItem(33, new sprἪ(new OffsetColorSet(0, ThemeColor.Dark1, null), new ColorSet(0, ThemeColor.Dark1, SchemeColorTable.SchemeColorWithPercent(85.0)), null));
		styles.SetItem(34, new sprἪ(new OffsetColorSet(0, ThemeColor.Dark1, null), new ColorSet(0, ThemeColor.Dark1, SchemeColorTable.SchemeColorWithPercent(95.0)), null));
		styles.SetItem(35, new sprἪ(new OffsetColorSet(0, SchemeColorTable.AccentColors, SchemeColorTable.SchemeColorWithPercent(25.0)), new ColorSet(0, SchemeColorTable.AccentColors, SchemeColorTable.ColorWithPercent(25.0)), null));
		// Keys 41 and 43 have the same arguments as keys 25 and 27.
		styles.SetItem(41, new sprἪ(null, new ColorSet(2, ThemeColor.Dark1, SchemeColorTable.SchemeColorWithPercent(85.0)), new ColorSetVariant(2, ThemeColor.Dark1, null)));
		// Unlike its neighbours, key 42 passes no percentage to its main ColorSet.
		styles.SetItem(42, new sprἪ(null, new ColorSet(2, ThemeColor.Dark1, null), new ColorSetVariant(2, ThemeColor.Dark1, null)));
		styles.SetItem(43, new sprἪ(null, new ColorSet(2, SchemeColorTable.AccentColors, SchemeColorTable.ColorWithPercent(25.0)), new ColorSetVariant(2, ThemeColor.Dark1, null)));
	}

	public ThemeStyleSet(ChartContext2 context)
		: base(context)
	{
		// The key here is the context's SeriesCount, not a style number.
		Effects = styles.GetItem(context.SeriesCount);
	}
}

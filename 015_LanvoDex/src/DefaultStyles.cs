/*
 * Builds one static StyleTable with entries at indices 1, 33 and 41. Each instance applies the
 * entry chosen by its render context's style index to its options.
 */
using LanvoDex.General.Paper.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes;

internal class DefaultStyles : ChartSeriesBase
{
	private static readonly StyleTable styles;

	static DefaultStyles()
	{
		styles = new StyleTable();
		styles[1] = new StyleEntry(new WeightedColorSet(0, ThemeColor.Text1, (IChainable)ThemeTints.CreateBrightness(75.0), 0.0), new FillStyle(0, ThemeColor.Background1, null), null);
		styles[33] = new StyleEntry(new WeightedColorSet(0, ThemeColor.Dark1, (IChainable)ThemeTints.CreateBrightness(75.0), 0.0), new FillStyle(0, ThemeColor.Light1, null), null);
		styles[41] = new StyleEntry(null, new FillStyle(0, ThemeColor.Dark1, null), null);
	}

	public DefaultStyles(RenderContext2 context)
		: base(context)
	{
		// The index from context picks the entry; for example, 41 gives an entry with no colour
		// set and a Dark1 fill.
		SetOptions(styles[context.GetStyleIndex()]);
	}
}

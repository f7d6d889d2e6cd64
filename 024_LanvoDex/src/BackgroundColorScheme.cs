/*
 * Builds one static table of background layouts, keyed by shading value, that all instances share,
 * and gives each instance the layout for its document's ShadingManner. Slots 1 and 33 use
 * Background1 and Dark1, each accent color takes one slot counting up from 35, and slot 41 uses
 * Dark1 with alpha 95 instead of 20.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes;

/// <summary>
/// Defines the background fill styles of the theme: solid fills of scheme colors with an alpha modifier.
/// </summary>
internal class BackgroundColorScheme : FillStyle2
{
	private static readonly SlotTable _Instance;

	static BackgroundColorScheme()
	{
		_Instance = new SlotTable();
		_Instance.AddSchemeFormatting(1, new ChartSeriesLayout(null, new LineStyle3(0, ThemeColor.Background1, (INodeCollection)ColorFactory.CreateAlpha(20d)), null));
		_Instance.AddSchemeFormatting(33, new ChartSeriesLayout(null, new LineStyle3(0, ThemeColor.Dark1, (INodeCollection)ColorFactory.CreateAlpha(20d)), null));
		for (int i = 0; i < ColorFactory.AccentColors.Length; i++)
		{
			_Instance.AddSchemeFormatting(35 + i, new ChartSeriesLayout(null, new LineStyle3(0, ColorFactory.AccentColors[i], (INodeCollection)ColorFactory.CreateAlpha(20d)), null));
		}
		_Instance.AddSchemeFormatting(41, new ChartSeriesLayout(null, new LineStyle3(0, ThemeColor.Dark1, (INodeCollection)ColorFactory.CreateAlpha(95d)), null));
	}

	public BackgroundColorScheme(ChartContext3 document)
		: base(document)
	{
		// GetSlot runs on every construction, while the table is filled once per type.
		ReBindBackgroundStyle(_Instance.GetSlot(document.ShadingManner));
	}
}

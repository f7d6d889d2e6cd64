/*
 * Builds one static table of text color references keyed by shading value and gives each instance
 * the entry for its document's ShadingManner. Slots 1, 33 and 41 use plain Text1, Dark1 and
 * Light1, and slot 35 uses Dark1 with a shade of 25.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes;

/// <summary>
/// Defines the text fill styles of the theme by scheme colors.
/// </summary>
internal class TextColorScheme : FillStyle2
{
	private static readonly SlotTable _Instance;

	static TextColorScheme()
	{
		_Instance = new SlotTable();
		_Instance.AddSchemeFormatting(1, new ChartSeriesLayout(new ColorReference(0, ThemeColor.Text1, null), null, null));
		_Instance.AddSchemeFormatting(33, new ChartSeriesLayout(new ColorReference(0, ThemeColor.Dark1, null), null, null));
		_Instance.AddSchemeFormatting(35, new ChartSeriesLayout(new ColorReference(0, ThemeColor.Dark1, (INodeCollection)ColorFactory.CreateShade(25d)), null, null));
		_Instance.AddSchemeFormatting(41, new ChartSeriesLayout(new ColorReference(0, ThemeColor.Light1, null), null, null));
	}

	public TextColorScheme(ChartContext3 document)
		: base(document)
	{
		// The table is filled once for the type, and each new document only selects its slot.
		ReBindBackgroundStyle(_Instance.GetSlot(document.ShadingManner));
	}
}

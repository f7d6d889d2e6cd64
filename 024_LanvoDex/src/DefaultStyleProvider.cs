/// <summary>
/// Chart font settings whose color entry is looked up by style id in a static table that holds one
/// entry, keyed 1, with all parts null.
/// </summary>
internal class DefaultStyleProvider : ChartFontSettings
{
	private static readonly ColorTable DefaultColors;

	static DefaultStyleProvider()
	{
		DefaultColors = new ColorTable();
		DefaultColors.Add(1, new ColorEntry(null, null, null));
	}

	public DefaultStyleProvider(ChartStyle style)
		: base(style)
	{
		SetColorEntry(DefaultColors.Get(style.GetStyleId()));
	}
}

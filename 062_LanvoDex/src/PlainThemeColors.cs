/// <summary>
/// For SeriesCount 1, looks up a style whose three parts are all null in a table built once.
/// </summary>
internal class PlainThemeColors : ThemedShapeBase
{
	private static readonly ChartItemTable Styles;

	static PlainThemeColors()
	{
		Styles = new ChartItemTable();
		Styles.SetItem(1, new sprἪ(null, null, null));
	}

	public PlainThemeColors(ChartContext2 context)
		: base(context)
	{
		Effects(Styles.GetItem(context.SeriesCount()));
	}
}

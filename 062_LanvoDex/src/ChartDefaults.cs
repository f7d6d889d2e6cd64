/// <summary>
/// Gives the shape's effects a default entry from one shared table, chosen by the context's series
/// count. The static constructor fills only key 1.
/// </summary>
internal class ChartDefaults : ThemedShapeBase
{
	private static readonly ChartItemTable defaultItems;

	static ChartDefaults()
	{
		defaultItems = new ChartItemTable();
		defaultItems.SetItem(1, new ThemeColorScheme((OffsetColorSet)null, (ColorSet)null, (ColorSetVariant)null));
	}

	public ChartDefaults(ChartContext2 context) : base(context)
	{
		this.Effects(defaultItems.GetItem(context.SeriesCount()));
	}
}

/// <summary>
/// Instances take effects from a shared table with only position 1 set, so any series count from 1
/// to 48 gets that entry.
/// </summary>
internal class SeriesCollectionBase : ThemedShapeBase
{
	private static readonly ChartItemTable StyleTable;

	static SeriesCollectionBase()
	{
		StyleTable = new ChartItemTable();
		StyleTable.SetItem(1, new sprἪ((OffsetColorSet)null, (ColorSet)null, (ColorSetVariant)null));
	}

	public SeriesCollectionBase(ChartContext2 context)
		: base(context)
	{
		this.Effects(StyleTable.GetItem(context.SeriesCount()));
	}
}

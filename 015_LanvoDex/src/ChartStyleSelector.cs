/// <summary>
/// Shares one static ChartItemTable, seeded once through afcw(1, empty ChartReferences); each
/// instance passes Theme the table's afcw result for its context's DocumentIndex.
/// </summary>
internal class ChartStyleSelector : ShapeStyleBase
{
	private static readonly ChartItemTable itemTable;

	static ChartStyleSelector()
	{
		itemTable = new ChartItemTable();
		itemTable.afcw(1, new ChartReferences(null, null, null));
	}

	public ChartStyleSelector(ChartRenderContext context)
		: base(context)
	{
		Theme(itemTable.afcw(context.DocumentIndex()));
	}
}

// The trendline list of a CellItem, as the chart writer EntryIndexer.WriteGradientFill (WriteRecordTable) fills it: ChartSeriesGroup hands
// out its EntryCollection3 under this name, ChartSeries2 its DrawingItemCollection as ValueItemsRef().
internal partial interface CellItem
{
	IItemCollection EntriesRef();
}

internal partial class ChartSeries2
{
	IItemCollection CellItem.EntriesRef()
	{
		return ValueItemsRef();
	}
}

// Interface held by no folder: a chart series' trendline list as the series hand it out
// (ChartSeries2.ValueItemsRef(), ChartSeriesGroup.EntriesRef()) and as a trendline names its list (
// DrawingItem.OwnerCollection, PageView.ExposeWorksheet()); implemented by DrawingItemCollection (ChartSeries2's list)
// and EntryCollection3 (ChartSeriesGroup's list). The two lists name their own members apart (Series/GetSourceView(),
// AddItem/Add); another partial declares the two the chart writer EntryIndexer.WriteGradientFill calls through it, under
// EntryCollection3's names (DrawingItemCollection maps Add to its AddItem).
internal interface IItemCollection
{
	int Add(TrendType type);

	ItemBase this[int index] { get; }
}

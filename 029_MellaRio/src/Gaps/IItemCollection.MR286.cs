// Interface held by no folder (session 32, MR286): a chart series' trendline list as the series hand it out
// (ChartSeries2.ValueItemsRef(), ChartSeriesGroup.EntriesRef()) and as a trendline names its list (
// DrawingItem.OwnerCollection, PageView.ExposeWorksheet()); implemented by DrawingItemCollection (ChartSeries2's list)
// and EntryCollection3 (ChartSeriesGroup's list). Nothing calls through it, and the two lists name their own members
// apart (Series/GetSourceView(), AddItem/Add), so it declares none.
internal interface IItemCollection
{
}

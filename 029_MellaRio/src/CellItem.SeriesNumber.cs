// The series number EntryIndexer.Rebuild gives each series it rebuilds (its position in the sheet's series entries, kept
// after the sort by row): ChartSeriesGroup holds it as SeriesNumber (ElementList.Add sets it to the count, the default
// name "Series n" reads it), ChartSeries2 as PlotOrder (SegmentCollection.Add sets it the same way).
internal partial interface CellItem
{
    void SeriesNumber(int value);
}

internal partial class ChartSeries2
{
    void CellItem.SeriesNumber(int value)
    {
        PlotOrder(value);
    }
}

// Written from its callers and implementers: the points of one chart series as CellItem.PointsRef()
// hands them out (EntryIndexer.Rebuild/.WriteRecord loader and writer, the renderers' point counts); implemented by SampleCollection
// (ChartSeriesGroup's points) and SampleCollection2 (ChartSeries2's points), whose Add(double) and indexer do the work.
internal interface IFormulaCollection
{
    int Count { get; }

    IWorkbookObject AddPoint(double value);

    IWorkbookObject GetPoint(int index);
}

internal partial class SampleCollection
{
    IWorkbookObject IFormulaCollection.AddPoint(double value)
    {
        return this.Add(value);
    }

    IWorkbookObject IFormulaCollection.GetPoint(int index)
    {
        return this[index];
    }
}

internal partial class SampleCollection2
{
    IWorkbookObject IFormulaCollection.AddPoint(double value)
    {
        return this.Add(value);
    }

    IWorkbookObject IFormulaCollection.GetPoint(int index)
    {
        return this[index];
    }
}

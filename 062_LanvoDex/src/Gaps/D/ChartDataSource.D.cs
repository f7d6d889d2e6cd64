// The names the 062 chart renderers call on a series' data source (062 ChartDataSource: cached values with a fallback reference), each onto its own accessor.
internal partial class ChartDataSource
{
    // ChartPlotter: the cached values (b0.PrimarySeries().Values().ValueType(), Values().Add(value)).
    internal ChartSeriesValues Values()
    {
        return get_Source();
    }

    // ChartPlotter: new cached values for a split series.
    internal void SetValues(ChartSeriesValues value)
    {
        set_Source(value);
    }

    // ChartPlotter/DataLabelLayout (GetValue), BubbleSeriesRenderer/DataLabel (ᜀ), ChartSeriesRenderer (GetPoint): the entry at an index.
    public ChartValue GetValue(int index)
    {
        return GetEntry(index);
    }

    public ChartValue ᜀ(int index)
    {
        return GetEntry(index);
    }

    public ChartValue GetPoint(int index)
    {
        return GetEntry(index);
    }
}

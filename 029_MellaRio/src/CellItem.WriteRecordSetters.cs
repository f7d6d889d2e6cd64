// Written from its caller (EntryIndexer.WriteRecord WriteRecord): the setters of two CellItem getters that have none elsewhere.
// IsDirty(bool): both implementers hold it public (ChartSeries2 isDirty, ChartSeriesGroup m_isDirty); WriteRecord sets it
//   from the series entry's IsOverflowing, the one series flag it copies before the values.
// HasShadow(bool): the flag both implementers set by default for the filled kinds 61/62 (ChartSeries2 HasDataLabels,
//   ChartSeriesGroup UsesAlternateLayout, which CellItem.HasShadow() reads back); WriteRecord sets it from the entry's
//   IsFilled, which the entry itself sets for the filled kinds when the kind changes (CellEntry.AssignValue).
internal partial interface CellItem
{
    void IsDirty(bool value);

    void HasShadow(bool value);
}

internal partial class ChartSeries2
{
    void CellItem.HasShadow(bool value)
    {
        HasDataLabels(value);
    }
}

internal partial class ChartSeriesGroup
{
    void CellItem.HasShadow(bool value)
    {
        UsesAlternateLayout(value);
    }
}

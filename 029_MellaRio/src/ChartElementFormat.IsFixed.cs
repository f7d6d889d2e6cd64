// Rest of ChartElementFormat (src/ChartElementFormat.cs, a chart axis of SheetContext), written from its caller
// CellEntry.SyncMerge (twin SheetCell.SetHasText, whose axes CellProperties read them as rzw/rzr/ryy): when a series
// group first moves to the secondary axis, the secondary category axis is made to cross at the other end unless one of
// the category axes runs in reverse order.
internal partial class ChartElementFormat
{
    // Reverse order: the flag the BIFF value-range reader sets from bit 64 (fReversed) and the XML chart writer reads to
    // put the crossing axis on the other side (SheetXmlWriter.ResolveCellText).
    internal bool IsFixed()
    {
        return IsLocked();
    }

    // Where the crossing axis crosses this one (ValueMode: the writer gives the crossing value when it is Fixed, else
    // the crossing kind).
    internal ValueKind5 GetMode()
    {
        return ValueMode();
    }

    internal void SetMode(ValueKind5 value)
    {
        ValueMode(value);
    }
}

// Written from its callers (EntryIndexer.Nodes WriteElement): the axis writer's two tick-kind setters. Both implementers
// hold two PaneKind setters in the same order (ChartLayout Fill/LowerFillMode, LogarithmicAxis
// TickAlignment/TickPosition, the major and the minor tick mark); the writer sets them in that order from the element's
// fill and line types.
internal partial interface CellWriter2
{
    void SetFillKind(PaneKind value);

    void SetLineKind(PaneKind value);
}

internal partial class ChartLayout
{
    void CellWriter2.SetFillKind(PaneKind value)
    {
        Fill(value);
    }

    void CellWriter2.SetLineKind(PaneKind value)
    {
        LowerFillMode(value);
    }
}

internal partial class LogarithmicAxis
{
    void CellWriter2.SetFillKind(PaneKind value)
    {
        TickAlignment(value);
    }

    void CellWriter2.SetLineKind(PaneKind value)
    {
        TickPosition(value);
    }
}

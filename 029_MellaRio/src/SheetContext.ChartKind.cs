// Rest of SheetContext (the chart model), written from its callers: the chart kind the XML chart readers set once a
// chart group is read.
internal partial class SheetContext
{
    // The chart kind of the group just read (ChartOptions.Kind()), set as read (SetChartKind: no reset of the series
    // defaults, which the ChartKind setter does for a kind set by the user).
    internal void ptz(FunctionId value) { SetChartKind(value); }
}

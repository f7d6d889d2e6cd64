// Written from its callers: the chart sheet's "zoom to fit" view flag (ECMA-376 chartsheet
// sheetView zoomToFit), which the .xlsx chart sheet reader (WorksheetReader5.ReadSheetView: the attribute, false when the
// view carries none) puts on the sheet's chart and the chart sheet writer (WorksheetXmlWriter.WriteSheetView) writes back.
// Kept beside the other one-argument setters of SheetContext (pto(int) finds a row-order item).
internal partial class SheetContext
{
    private bool zoomToFit;

    internal void pto(bool value) { zoomToFit = value; }

    internal bool IsZoomToFit() { return zoomToFit; }
}

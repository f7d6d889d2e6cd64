// Written from its caller (SpreadsheetRecordReader.ReadHeaderString): a pivot chart's "field buttons hidden" flag,
// [MS-XLS] PivotChartBits (0x859, byte 4, fGXHide), read after the SXViewLink record (0x858) that gives ptd(string) the pivot
// table; the twin reader BiffSheetReader.ReadQualifiedName gives it to SetHideFieldButtons; the writers' record is
// HeaderRecord2 / WindowOptionsRecord (WindowOptionsRecord.2.cs: tag 2137, byte 4 set unless cleared). Kept beside the other
// one-argument setters of SheetContext (ptj(int) is the elevation).
internal partial class SheetContext
{
    private bool hideFieldButtons;

    internal void ptj(bool value) { hideFieldButtons = value; }
}

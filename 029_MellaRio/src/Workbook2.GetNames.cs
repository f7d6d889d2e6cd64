// Rest of Workbook2 (src/Workbook2.cs), written from its callers (Hyperlink4, SheetDataWriter.16, the formula encoders):
// the workbook's defined names under the names they call (GetNames, rdc), the sheet list's NamedRangeCollection (Count, GetAt, Find).
internal partial class Workbook2
{
    internal NamedRangeCollection GetNames()
    {
        return sheets.GetNamedRanges();
    }

    internal NamedRangeCollection rdc()
    {
        return sheets.GetNamedRanges();
    }
}

// Written from its callers (session 29, MR233): the side(s) a chart error bar is drawn on, CellSource.Direction
// (MS-XLS SerAuxErrBar sertm, ECMA-376 c:errBarType). The callers name it ValueKind11, a name CellTokenMapper.9 also
// gives its own Empty/Numeric/Logical kinds; this one is declared under its own name. None is the unset default (a new
// CellSource; BiffSheetReader.7 tests it before the first sertm record, SheetXmlWriter9.7.2/SheetXmlWriter2.2 write no
// error bar for it); Plus and Minus follow sertm (1/3 plus, 2/4 minus, BiffSheetReader.7); Both (a second record on the
// same axis) and Range (CellRecordWriter.6) are fixed by nothing and take fresh values.
internal enum ErrorBarSide
{
    None = 0,
    Plus = 1,
    Minus = 2,
    Both = 3,
    Range = 4
}

// Written from its callers: the totals-row function of a table column (CellRecord7.GetKind/SetKind, CellTokenMapper.ShouldSkipRecord,
// the .xls Feat11FieldDataItem read in SheetRecordParser.5). Values: MS-XLS Feat11FieldDataItem ilta (0x00 none .. 0x09 custom).
internal enum CellKind4
{
    None = 0,
    Average = 1,
    Count = 2,
    CountNums = 3,
    Max = 4,
    Min = 5,
    Sum = 6,
    StdDev = 7,
    Var = 8,
    Custom = 9
}

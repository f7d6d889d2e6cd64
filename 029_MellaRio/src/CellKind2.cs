/// <summary>
/// Kind0 to Kind10 run 0 to 10 without gaps; the callers' names after them alias a KindN or take
/// fresh values from 11 up. default(CellKind2) is Kind0.
/// </summary>
internal enum CellKind2
{
    Kind0 = 0,
    Kind1 = 1,
    Kind2 = 2,
    Kind3 = 3,
    Kind4 = 4,
    Kind5 = 5,
    Kind6 = 6,
    Kind7 = 7,
    Kind8 = 8,
    Kind9 = 9,
    Kind10 = 10,
    // the callers' numbered names alias the placeholders of the same number
    Value0 = Kind0,
    Value1 = Kind1,
    Value2 = Kind2,
    Value3 = Kind3,
    Value4 = Kind4,
    Value5 = Kind5,
    Value6 = Kind6,
    Value7 = Kind7,
    Value8 = Kind8,
    Value9 = Kind9,
    Value10 = Kind10,
    // pivot data-field functions: RecordParser2 names the file codes 0-10 that its twin WorkbookRecordParser casts (MS-XLS SXDI iiftab); the short spellings alias them
    Sum = Kind0,
    Count = Kind1,
    Average = Kind2,
    Max = Kind3,
    Min = Kind4,
    Product = Kind5,
    CountNumbers = Kind6,
    CountNums = Kind6,
    StdDev = Kind7,
    StdDevP = Kind8,
    StdDevp = Kind8,
    Var = Kind9,
    VarP = Kind10,
    Varp = Kind10,
    // the callers' other names: no number of theirs reaches a file; fresh values after the placeholders
    Array = 11,
    Empty = 12,
    Extended = 13,
    Formula = 14,
    Primary = 15,
    Secondary = 16,
    Shared = 17,
    Standard = 18,
    Value = 19
}

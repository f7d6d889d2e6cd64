// Enum held by no folder: the weight of a line (ElementRecord.GetWeight / SetCellType), written from its callers. The
// values are the file format's line weight codes (-1 hairline, 0 narrow, 1 medium, 2 wide): Formatter.ToSpanValue
// names them ValueMinus1..Value2, and EnumTextConverter2.ClassifyComparisonResult gives the same four width bands
// (3175, 12700, 25400 EMU, as ElementRecord.GetWeight) the names Descending, None, Ascending and Custom.
internal enum SortOrder3
{
    Hairline = -1,
    Narrow = 0,
    Medium = 1,
    Wide = 2,
    ValueMinus1 = Hairline,
    Value0 = Narrow,
    Value1 = Medium,
    Value2 = Wide,
    Descending = Hairline,
    None = Narrow,
    Ascending = Medium,
    Custom = Wide,
}

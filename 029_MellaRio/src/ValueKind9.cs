/// <summary>
/// Values run 0 to 3 without gaps. default(ValueKind9) is Kind0.
/// </summary>
internal enum ValueKind9
{
    Kind0 = 0,
    Kind1 = 1,
    Kind2 = 2,
    Kind3 = 3,
    // the callers' numbered names alias the placeholders of the same number
    Value0 = Kind0,
    Value1 = Kind1,
    Value2 = Kind2,
    Value3 = Kind3,
    // the error-bar directions: SpreadsheetRecordReader.PositionRenderTarget reads Plus/Minus from the record and sets Both when both come; EntryIndexer.TryParseNumber
    // writes the minus list for 0 or 1 (ECMA-376 ST_ErrBarType order: both, minus, plus)
    Both = Kind0,
    Minus = Kind1,
    Plus = Kind2,
    // the callers' other names: no number of theirs reaches a file; fresh values after the placeholders
    Auto = 4,
    Dash = 5,
    Default = 6,
    Dot = 7,
    Empty = 8,
    Fixed = 9,
    LongDash = 10,
    None = 11,
    Relative = 12,
    RoundDot = 13,
    Solid = 14,
    XL = 15
}

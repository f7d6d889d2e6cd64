/// <summary>
/// Three members, 0 to 2. default(AlignKind) is Kind0.
/// </summary>
internal enum AlignKind
{
    Kind0 = 0,
    Kind1 = 1,
    Kind2 = 2,
    // how blank cells plot, on the codes SpreadsheetRecordReader.ReadCell reads ([MS-XLS] ShtProps mdBlank: 0 gap, 1 zero, 2 interpolated)
    Gap = Kind0,
    Zero = Kind1,
    Interpolated = Kind2,
    // the callers' other names: no number of theirs reaches a file; fresh values after the placeholders
    Center = 3,
    Far = 4,
    Near = 5
}

/// <summary>
/// This enum has six codes, 0 to 5.
/// </summary>
internal enum HorizontalAlignment2 : int
{
    Align0 = 0,
    Align1 = 1,
    Align2 = 2,
    Align3 = 3,
    Align4 = 4,
    Align5 = 5,
    // the callers' numbered names alias the placeholders of the same number
    Value0 = Align0,
    Value1 = Align1,
    Value2 = Align2,
    Value3 = Align3,
    Value4 = Align4,
    Value5 = Align5,
    // the label separators: StyledCell2 names Space, Comma, Period, Semicolon, NewLine in that order and CellTextLayout.2
    // FormatSpacingText gives 0 the text of 2 (the automatic separator is the comma); CellFormat3 tests General as the default
    General = Align0,
    Space = Align1,
    Comma = Align2,
    Period = Align3,
    Semicolon = Align4,
    NewLine = Align5,
    // the callers' other names: no number of theirs reaches a file; fresh values after the placeholders
    Center = 6,
    Fill = 7,
    Justify = 8,
    Left = 9,
    Right = 10
}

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
    // the label separators: CellTextLayout.2 GetCellText/FormatSpacingText switch on 0-5 where their twins
    // CellTextRenderer.2 GetCellText/FormatHorizontalAlignment name General, Left, Center, Right, Fill, Justify (0 and 2 share
    // the text: the automatic separator is the comma); FontRecord2 (DataLabExtContents) writes " ", ", ", "; ", ". ", "\n"
    // for Left..Justify and StyledCell2 reads those characters as Space, Comma, Semicolon, Period, NewLine; CellFormat3 tests
    // General as the default
    General = Align0,
    Space = Align1,
    Comma = Align2,
    Semicolon = Align3,
    Period = Align4,
    NewLine = Align5,
    Left = Space,
    Center = Comma,
    Right = Semicolon,
    Fill = Period,
    Justify = NewLine
}

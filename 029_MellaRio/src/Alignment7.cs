/// <summary>
/// This enum has five contiguous codes, 0 to 4.
/// </summary>
internal enum Alignment7 : int
{
    Align0 = 0,
    Align1 = 1,
    Align2 = 2,
    Align3 = 3,
    Align4 = 4,
    // the alignment names, on the cell alignment codes of ItemKind: ShapeFormat2 takes 1, 3, 6, 7, 8 as horizontal and
    // 0, 1, 3, 6, 9 as vertical alignment, and CellTokenMapper's name table gives 7, 1, 8, 6, 3, 9, 0 (else 5)
    Bottom = 0,
    Center = 1,
    CenterAcrossSelection = 2,
    Distributed = 3,
    Fill = 4,
    General = 5,
    Justify = 6,
    Left = 7,
    Right = 8,
    Top = 9
}

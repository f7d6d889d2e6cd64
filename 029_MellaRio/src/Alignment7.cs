/// <summary>
/// Align0 to Align4 are five contiguous codes, 0 to 4; the named members after them take 0 to 9, and
/// the callers' other names alias them or take fresh values from 10 up.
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
    Top = 9,
    // the callers' numbered names alias the placeholders of the same number
    Kind6 = 6,
    Kind7 = 7,
    Kind8 = 8,
    Kind9 = 9,
    Value0 = Align0,
    Value1 = Align1,
    Value2 = Align2,
    Value3 = Align3,
    Value4 = Align4,
    // center across the selection under the names ShapeRenderer4.2 and CellRecordWriter4.5 use (twin CellRecordWriter4.4)
    CenterAcross = CenterAcrossSelection,
    CenterContinuous = CenterAcrossSelection,
    // the callers' other names: no number of theirs reaches a file; fresh values after the placeholders
    a = 10,
    b = 11,
    c = 12,
    d = 13,
    Double = 14,
    e = 15,
    f = 16,
    field = 17,
    g = 18,
    h = 19,
    i = 20,
    image = 21,
    Indent = 22,
    j = 23,
    JustifyLow = 24,
    layout = 25,
    LongMonths = 26,
    material = 27,
    muscle = 28,
    None = 29,
    professional = 30,
    report = 31,
    ShortMonths = 32,
    ThaiDistributed = 33,
    ThickThin = 34,
    ThinThick = 35,
    Triple = 36
}

/// <summary>
/// Eight values from 0 to 7, which fit in three bits.
/// </summary>
internal enum Alignment2
{
    Slot0 = 0x0,
    Slot1 = 0x1,
    Slot2 = 0x2,
    Slot3 = 0x3,
    Slot4 = 0x4,
    Slot5 = 0x5,
    Slot6 = 0x6,
    Slot7 = 0x7,
    // the alignment names, on the cell alignment codes of ItemKind: RecordParser3 sets 7, 1, 8, 6, 3 (left, center,
    // right, justify, distributed) as horizontal and 9, 1, 0, 6, 3 (top, center, bottom, ...) as vertical alignment
    Bottom = 0,
    Center = 1,
    Distributed = 3,
    Fill = 4,
    General = 5,
    Justify = 6,
    Left = 7,
    Right = 8,
    Top = 9,
    // the callers' other names: no number of theirs reaches a file; fresh values after the placeholders
    Below = 10,
    BelowEditable = 11,
    BelowLocked = 12,
    BelowProtected = 13,
    CenterAcrossSelection = 14,
    End = 15,
    Far = 16,
    Near = 17,
    Upper = 18,
    UpperEditable = 19,
    UpperLocked = 20,
    UpperProtected = 21
}

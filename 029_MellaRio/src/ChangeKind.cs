/// <summary>
/// Kind0 to Kind4 run 0 to 4 without gaps; the callers' names after them take fresh values from 5
/// up. default(ChangeKind) is Kind0.
/// </summary>
internal enum ChangeKind
{
    Kind0 = 0,
    Kind1 = 1,
    Kind2 = 2,
    Kind3 = 3,
    Kind4 = 4,
    // the callers' other names: no number of theirs reaches a file; fresh values after the placeholders
    Automatic = 5,
    Clear = 6,
    ClearCells = 7,
    Custom = 8,
    Delete = 9,
    DeleteColumns = 10,
    DeleteRows = 11,
    DeleteShiftLeft = 12,
    DeleteShiftUp = 13,
    Insert = 14,
    InsertColumns = 15,
    InsertRows = 16,
    InsertShiftDown = 17,
    InsertShiftRight = 18,
    Move = 19,
    None = 20,
    Protected = 21,
    Remove = 22,
    ShiftDown = 23,
    ShiftLeft = 24,
    ShiftRight = 25,
    ShiftUp = 26
}

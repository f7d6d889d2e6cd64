/// <summary>
/// State0 to State9 are ten codes, 0 to 9; the callers' names after them take fresh values from 10
/// up.
/// </summary>
internal enum MergeState : int
{
    State0 = 0,
    State1 = 1,
    State2 = 2,
    State3 = 3,
    State4 = 4,
    State5 = 5,
    State6 = 6,
    State7 = 7,
    State8 = 8,
    State9 = 9,
    // the callers' other names: no number of theirs reaches a file; fresh values after the placeholders
    All = 10,
    AllExceptBorders = 11,
    ColumnWidths = 12,
    Comments = 13,
    Content = 14,
    ContentAndNumberFormat = 15,
    ContentAndStyle = 16,
    Formats = 17,
    Formulas = 18,
    FormulasAndNumberFormats = 19,
    NumberFormats = 20,
    Validation = 21,
    Values = 22,
    ValuesAndNumberFormats = 23
}

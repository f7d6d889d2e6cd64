internal enum TableStyleKind : int
{
    Style0 = 0,
    Style1 = 1,
    Style2 = 2,
    Style3 = 3,
    Style4 = 4,
    Style5 = 5,
    // A date filter item's grouping (ECMA-376 ST_DateTimeGrouping), by ContentTypeCatalog.ErrorCodeFromCode/ErrorCodeToCode
    // (the file's codes 0 year .. 5 second) and RecordParser4.ReadCell's date record.
    Day = Style0,
    Hour = Style1,
    Minute = Style2,
    Month = Style3,
    Second = Style4,
    Year = Style5,
    // the callers' other names: no number of theirs reaches a file; fresh values after the placeholders
    Custom = 6,
    Dark = 7,
    Light = 8,
    Medium = 9,
    None = 10,
    Other = 11
}

/// <summary>
/// This enum has seven codes, 0 to 6.
/// </summary>
internal enum ChartType2 : int
{
    Type0 = 0,
    Type1 = 1,
    Type2 = 2,
    Type3 = 3,
    Type4 = 4,
    Type5 = 5,
    Type6 = 6,
    // An auto-filter column's kind, by the content ProjectWriter.WriteNode writes for each code (6 is skipped): the
    // callers' names for them (ECMA-376 Part 1, 18.3.2.7 filterColumn).
    ColorFilter = Type0,    // CellStyle10
    Color = Type0,
    CustomFilters = Type1,  // CriteriaCollection
    CustomFilter = Type1,
    Custom = Type1,
    CellValue = Type1,
    DynamicFilter = Type2,  // PeriodWindow
    Dynamic = Type2,
    TimePeriod = Type2,
    Filters = Type3,        // ConditionCollection
    Values = Type3,
    ValueFilter = Type3,
    IconFilter = Type4,     // ViewSlot
    Icon = Type4,
    Top10 = Type5,          // ItemState
    TopBottom = Type5,
    TopFilter = Type5,
    None = Type6
}

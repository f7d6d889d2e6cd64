// Written from its callers: the kind of an auto-filter column's criteria (ECMA-376 Part 1, 18.3.2.7 filterColumn:
// filters, customFilters, top10, dynamicFilter, colorFilter, iconFilter), told by the content each kind holds in
// SheetCellState.CopyFrom. The callers name each kind under several names; the second names are aliases.
// Own numbers from 1000, in memory only.
internal enum CellChangeKind
{
    None = 1000,
    // filters: ElementCollection3
    Values = 1001,
    ValueList = Values,
    ElementList = Values,
    Filters = Values,
    // customFilters: FilterCollection2
    Custom = 1002,
    FilterList = Custom,
    CustomFilters = Custom,
    Items = Custom,
    // top10: CellSpanInfo
    Top10 = 1003,
    Top = Top10,
    Span = Top10,
    SpanInfo = Top10,
    // CellRecordWriter2: the criteria kind written as an AUTOFILTER condition beside Custom (CellFormat8 takes Custom, Values, Top)
    Criteria = Top10,
    // dynamicFilter: DateRangeFilter
    Dynamic = 1004,
    DateRange = Dynamic,
    DynamicFilter = Dynamic,
    // colorFilter: CellBorderMatcher
    Color = 1005,
    BorderMatch = Color,
    ColorFilter = Color,
    // iconFilter: ChartInfo
    Icon = 1006,
    ChartInfo = Icon,
    IconFilter = Icon
}

internal enum DateFormatKind : int
{
    Mode0 = 0,

    Mode1 = 1,

    Mode2 = 2,

    Mode3 = 3,

    Mode4 = 4,

    Mode5 = 5,
    // the callers' other names: no number of theirs reaches a file; fresh values after the placeholders
    DayMonthYear = 6,
    DayYearMonth = 7,
    MonthDayYear = 8,
    MonthYearDay = 9,
    YearDayMonth = 10,
    YearMonthDay = 11
}

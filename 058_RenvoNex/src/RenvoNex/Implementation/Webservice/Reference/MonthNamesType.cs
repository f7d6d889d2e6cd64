// Written from its callers (YearMonthDate, RelativeRecurrenceDto, RecurrenceBuilder, and under the name MonthName
// RecurrencePattern and IndexedItem): the month of the web-service recurrence records, counted from 0 - every caller
// converts it to the month number by adding 1 and back by subtracting 1 (the schema's month names, in calendar order).
namespace RenvoNex.Implementation.Webservice.Reference
{
    internal enum MonthNamesType
    {
        January,
        February,
        March,
        April,
        May,
        June,
        July,
        August,
        September,
        October,
        November,
        December,
    }
}

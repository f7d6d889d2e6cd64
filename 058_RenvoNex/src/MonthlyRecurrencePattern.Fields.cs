// The fields MonthlyRecurrencePattern (.2, the Outlook monthly/yearly day-of-month recurrence pattern) reads and writes
// through its Period and Sequence members and Load: the period in months and the day of the month.
internal sealed partial class MonthlyRecurrencePattern
{
    private uint fao;
    private uint fav;
}

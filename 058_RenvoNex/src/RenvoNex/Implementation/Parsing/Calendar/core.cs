/*
 * Months numbered 1 to 12, so a month number casts directly to its member, and day positions First
 * to Fourth at 1 to 4 with Last at 5.
 */
namespace RenvoNex.Implementation.Parsing.Calendar
{
    internal enum CalendarMonth
    {
        January = 1,
        February,
        March,
        April,
        May,
        June,
        July,
        August,
        September,
        October,
        Novemeber,
        December
    }

    internal enum DayPosition
    {
        First = 1,
        Second = 2,
        Third = 3,
        Fourth = 4,
        Last = 5
    }

}

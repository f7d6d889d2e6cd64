/*
 * Holds the weekdays of a weekly recurrence, and BuildValue turns them, together with the count,
 * into a DayListParser.
 */
using System;
using System.Runtime.CompilerServices;
using RenvoNex.Outlook;

internal class WeeklyRecurrence : RecurrencePattern
{
    private OutlookCalendarDay[] days;

    public WeeklyRecurrence(DateTime endDate)
        : base(endDate)
    {
    }

    public WeeklyRecurrence(int count)
        : base(count)
    {
    }

    public WeeklyRecurrence(DateTime endDate, int interval)
        : base(endDate, interval)
    {
    }

    public WeeklyRecurrence(int count, int interval)
        : base(count, interval)
    {
    }

    internal WeeklyRecurrence()
    {
    }

    [SpecialName]
    public OutlookCalendarDay[] GetDays()
    {
        return days;
    }

    [SpecialName]
    public void SetDays(OutlookCalendarDay[] value)
    {
        days = value;
    }

    internal override AbstractEntity BuildValue()
    {
        DayListParser parser = new DayListParser();
        // A count of -1 means none was given, so the index falls back to 1.
        parser.SetIndex(GetCount() != -1 ? GetCount() : 1);

        // Days are written only when a first day of week is set and the array is not null;
        // otherwise DayNames is left as it was.
        if (GetFirstDayOfWeek() != (OutlookCalendarDay)(-1) && GetDays() != null)
        {
            bool first = true;
            foreach (OutlookCalendarDay day in GetDays())
            {
                string separator = first ? string.Empty : ' '.ToString();
                // Each day's enum name is appended with one space before every name except the
                // first, so days A and B add "A B" after any existing text.
                parser.DayNames = string.Concat(parser.DayNames, separator, day);
                first = false;
            }
        }
        return parser;
    }
}

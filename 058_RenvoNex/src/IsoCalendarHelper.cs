/*
 * Calendar arithmetic for finding the nth given weekday of a month or year, where a negative n
 * counts back from the last one. It also counts occurrences of a weekday and numbers weeks in an
 * ISO-style year, whose week one is the first week with at least four days in January. The
 * week-based methods take a configurable week start. They rely on DaysBetweenWeekdays for the
 * distance between weekdays, and on ResolveNegativeIndex, which turns -1 into the last occurrence
 * using a count computed beforehand.
 */
using System;
using System.Globalization;

internal class IsoCalendarHelper
{
    /// <summary>
    /// Returns which occurrence of its weekday the date is within its month, by stepping back a
    /// week at a time until the month changes. For the 15th, it counts the 15th, 8th and 1st,
    /// giving 3.
    /// </summary>
    internal static int CountSameWeekdayInMonth(DateTime date)
    {
        int count = default(int);
        DateTime current = date;
        while (current.Month == date.Month)
        {
            count++;
            current = current.AddDays(-7);
        }

        return count;
    }

    /// <summary>
    /// Returns how many times day occurs in the month. It walks forward from the 1st to the first
    /// such day, then counts weekly steps until the month ends. A 31-day month starting on a Monday
    /// has Mondays on the 1st, 8th, 15th, 22nd and 29th, so the result is 5.
    /// </summary>
    internal static int FirstWeekdayOffsetInMonth(DateTime date, DayOfWeek day)
    {
        int count = default(int);
        DateTime current = new DateTime(date.Year, date.Month, 1, 0, 0, 0);
        int step = 1;
        while (current.DayOfWeek != day)
        {
            current = current.AddDays(step);
        }

        while (current.Month == date.Month)
        {
            count++;
            step = 7;
            current = current.AddDays(step);
        }

        return count;
    }

    internal static DateTime NthWeekdayOfMonth(DateTime date, WeekdayOccurrence occurrence)
    {
        DateTime firstOfMonth = new DateTime(date.Year, date.Month, 1, date.Hour, date.Minute, date.Second);
        // The occurrence count lets a negative n count from the end, e.g. -1 with five Mondays
        // becomes 5. The result keeps date's time of day because firstOfMonth copies it.
        int nth = IsoCalendarHelper.ResolveNegativeIndex(occurrence.NthOccurrence, IsoCalendarHelper.FirstWeekdayOffsetInMonth(date, occurrence.Day));
        return IsoCalendarHelper.NthWeekdayFrom(firstOfMonth, new WeekdayOccurrence(nth, occurrence.Day));
    }

    internal static int CountSameWeekdayInYear(DateTime date)
    {
        int count = default(int);
        DateTime current = date;

        while (current.Year == date.Year)
        {
            count++;
            current = current.AddDays(-7);
        }

        return count;
    }

    internal static int FirstWeekdayOffsetInYear(DateTime date, DayOfWeek day)
    {
        int count = default(int);
        DateTime current = new DateTime(date.Year, 1, 1, 0, 0, 0);
        int step = 1;
        while (current.DayOfWeek != day)
        {
            current = current.AddDays(step);
        }

        while (current.Year == date.Year)
        {
            count++;
            step = 7;
            current = current.AddDays(step);
        }

        return count;
    }

    internal static DateTime NthWeekdayOfYear(DateTime date, WeekdayOccurrence occurrence)
    {
        DateTime firstOfYear = new DateTime(date.Year, 1, 1, date.Hour, date.Minute, date.Second);
        int nth = IsoCalendarHelper.ResolveNegativeIndex(occurrence.NthOccurrence, IsoCalendarHelper.FirstWeekdayOffsetInYear(date, occurrence.Day));
        return IsoCalendarHelper.NthWeekdayFrom(firstOfYear, new WeekdayOccurrence(nth, occurrence.Day));
    }

    /// <summary>
    /// Returns date's week number. It first picks the latest week-one start that isn't after date,
    /// trying next year, then this year, then last year. So a late-December date can be week 1 of
    /// the next year, and an early-January date can fall in the previous year's last week.
    /// </summary>
    internal static int LastWeekdayOfYear(DateTime date, DayOfWeek weekStart)
    {
        int count = default(int);
        DateTime current = date;
        DateTime weekOneStart = IsoCalendarHelper.StartOfIsoWeekOne(date.Year + 1, weekStart);
        if (weekOneStart > date)
        {
            weekOneStart = IsoCalendarHelper.StartOfIsoWeekOne(date.Year, weekStart);
        }

        if (weekOneStart > date)
        {
            weekOneStart = IsoCalendarHelper.StartOfIsoWeekOne(date.Year - 1, weekStart);
        }

        while (current >= weekOneStart)
        {
            count++;
            current = current.AddDays(-7);
        }

        return count;
    }

    internal static int WeeksInIsoYear(int year, DayOfWeek weekStart)
    {
        Calendar calendar = CultureInfo.InvariantCulture.Calendar;
        DateTime firstDay = new DateTime(year, 1, 1, 1, 1, 1);
        // With a Monday start, a year has 53 weeks when January 1 is a Thursday (3 days past the
        // start), or a Wednesday (2 days past) in a leap year; otherwise it has 52.
        if (IsoCalendarHelper.DaysBetweenWeekdays(firstDay.DayOfWeek, weekStart) == 3)
        {
            return 53;
        }

        if (calendar.IsLeapYear(year))
        {
            DateTime firstDayOfLeapYear = new DateTime(year, 1, 1, 1, 1, 1);
            if (IsoCalendarHelper.DaysBetweenWeekdays(firstDayOfLeapYear.DayOfWeek, weekStart) == 2)
            {
                return 53;
            }
        }

        return 52;
    }

    internal static DateTime DateOfNthDayInIsoYear(int year, WeekdayOccurrence occurrence, DayOfWeek weekStart)
    {
        if (occurrence.NthOccurrence == 0)
        {
            throw new ArgumentException("ByDay. NthOccurrence it can not be equal 0 parameter of function GetDateInIsoYear.");
        }

        DateTime result = IsoCalendarHelper.StartOfIsoWeekOne(year, weekStart);
        int dayOffset = IsoCalendarHelper.DaysBetweenWeekdays(occurrence.Day, weekStart);
        // A -1 resolves to the year's week count, so in a 53-week year it picks week 53.
        int nth = IsoCalendarHelper.ResolveNegativeIndex(occurrence.NthOccurrence, IsoCalendarHelper.WeeksInIsoYear(year, weekStart));
        result = result.AddDays(dayOffset);
        return result.AddDays(7 * (nth - 1));
    }

    internal static DateTime StartOfIsoWeekOne(int year, DayOfWeek weekStart)
    {
        DateTime firstDay = new DateTime(year, 1, 1, 0, 0, 0);
        int offset = IsoCalendarHelper.DaysBetweenWeekdays(firstDay.DayOfWeek, weekStart);
        // offset is how far January 1 lies past weekStart. Above 3, fewer than four days of that
        // week are in January, so week one starts at the next week start: with a Monday start, a
        // Saturday January 1 gives offset 5 and January 3. A Wednesday January 1 instead backs up
        // to December 30.
        if (offset > 3)
        {
            return firstDay.AddDays(7 - offset);
        }

        return firstDay.AddDays(-offset);
    }

    internal static int ResolveNegativeIndex(int index, int count)
    {
        // Non-negative indexes, zero included, pass through unchanged; -1 maps to count and -2 to
        // count - 1.
        if (index >= 0)
        {
            return index;
        }

        return count + index + 1;
    }

    private static DateTime NthWeekdayFrom(DateTime start, WeekdayOccurrence occurrence)
    {
        var first = IsoCalendarHelper.NextWeekday(start, occurrence.Day);
        return first.AddDays(7 * (occurrence.NthOccurrence - 1));
    }

    private static DateTime NextWeekday(DateTime date, DayOfWeek day)
    {
        int current = Convert.ToInt32(date.DayOfWeek);
        int target = Convert.ToInt32(day);
        // DayOfWeek runs from Sunday 0 to Saturday 6, and a later current day wraps into the next
        // week. From Friday (5) to Monday (1) the step is 1 + 7 - 5 = 3 days; the same weekday
        // gives 0.
        return date.AddDays(target + (current > target ? 7 : 0) - current);
    }

    internal static DateTime PreviousWeekdayStart(DateTime date, DayOfWeek weekStart)
    {
        int offset = IsoCalendarHelper.DaysBetweenWeekdays(date.DayOfWeek, weekStart);
        DateTime result = date.AddDays(-offset);
        result = new DateTime(result.Year, result.Month, result.Day, 0, 0, 0);
        return result;
    }

    internal static int DaysBetweenWeekdays(DayOfWeek day, DayOfWeek weekStart)
    {
        // The result is always 0..6 days forward from weekStart to day; Sunday (0) with a Monday
        // (1) start gives -1 + 7 = 6.
        var difference = (int)day - (int)weekStart;
        if (difference >= 0)
        {
            return difference;
        }

        return 7 + difference;
    }
}

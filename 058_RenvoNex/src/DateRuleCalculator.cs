/// <summary>
/// Finds weekday occurrences in a month, a calendar year or a week-numbered year, and counts
/// weekdays and weeks. The Nth methods turn a negative occurrence into a positive one with
/// ResolveFromEnd and a count method. They then step from a period start with NextWeekday or
/// FirstWeekdayOfYear. All week arithmetic goes through DaysBetweenWeekdays, which gives a 0..6
/// offset from the chosen week start.
/// </summary>
internal class DateRuleCalculator
{
    /// <summary>
    /// Counts matching weekdays on or before date within its month by stepping back 7 days, so the
    /// 15th gives 15, 8, 1 and returns 3.
    /// </summary>
    internal static int CountSameWeekdaysInMonth(System.DateTime date)
    {
        System.DateTime dateTime = date;
        int num = 0;
        while (dateTime.Month == date.Month)
        {
            num++;
            dateTime = dateTime.AddDays(-7.0);
        }
        return num;
    }

    internal static int CountWeekdaysInMonth(System.DateTime date, System.DayOfWeek dayOfWeek)
    {
        System.DateTime dateTime = new System.DateTime(date.Year, date.Month, 1, 0, 0, 0);
        int num = 0;
        // Steps one day until the first match, then jumps a week, so a month yields 4 or 5.
        int num2 = 1;
        while (dateTime.Month == date.Month)
        {
            if (dateTime.DayOfWeek == dayOfWeek)
            {
                num++;
                num2 = 7;
            }
            dateTime = dateTime.AddDays((double)num2);
        }
        return num;
    }

    internal static System.DateTime NthWeekdayOfMonth(System.DateTime date, NthWeekday rule)
    {
        // The time of day is carried over from date, so the result keeps it.
        System.DateTime result = new System.DateTime(date.Year, date.Month, 1, date.Hour, date.Minute, date.Second);
        // A negative occurrence counts from the end: -1 with 5 Fridays resolves to 5+(-1)+1 = 5,
        // the last one.
        int day_of_week = DateRuleCalculator.ResolveFromEnd(rule.NthOccurrence(), DateRuleCalculator.CountWeekdaysInMonth(date, rule.Weekday()));
        return DateRuleCalculator.NthWeekdayFrom(result, new NthWeekday(day_of_week, rule.Weekday()));
    }

    internal static int CountSameWeekdaysInYear(System.DateTime date)
    {
        int num = 0;
        System.DateTime dateTime = date;
        while (dateTime.Year == date.Year)
        {
            num++;
            dateTime = dateTime.AddDays(-7.0);
        }
        return num;
    }

    internal static int CountWeekdaysInYear(System.DateTime date, System.DayOfWeek dayOfWeek)
    {
        System.DateTime dateTime = new System.DateTime(date.Year, 1, 1, 0, 0, 0);
        int num = 0;
        int num2 = 1;
        while (dateTime.Year == date.Year)
        {
            if (dateTime.DayOfWeek == dayOfWeek)
            {
                num++;
                num2 = 7;
            }
            dateTime = dateTime.AddDays((double)num2);
        }
        return num;
    }

    internal static System.DateTime NthWeekdayOfYear(System.DateTime date, NthWeekday rule)
    {
        System.DateTime result = new System.DateTime(date.Year, 1, 1, date.Hour, date.Minute, date.Second);
        int day_of_week = DateRuleCalculator.ResolveFromEnd(rule.NthOccurrence(), DateRuleCalculator.CountWeekdaysInYear(date, rule.Weekday()));
        return DateRuleCalculator.NthWeekdayFrom(result, new NthWeekday(day_of_week, rule.Weekday()));
    }

    internal static int CountWeeksInYear(System.DateTime date, System.DayOfWeek weekStart)
    {
        // The reference start is next year's first week if date has reached it, otherwise this
        // year's; weeks are counted by stepping back from date while still on or after that start.
        int num = 0;
        System.DateTime dateTime = date;
        System.DateTime dateTime2 = DateRuleCalculator.FirstWeekdayOfYear(date.Year + 1, weekStart);
        if (dateTime2 > date)
        {
            dateTime2 = DateRuleCalculator.FirstWeekdayOfYear(date.Year, weekStart);
        }
        while (dateTime >= dateTime2)
        {
            num++;
            dateTime = dateTime.AddDays(-7.0);
        }
        return num;
    }

    internal static int GetIsoWeeksInYear(int year, System.DayOfWeek weekStart)
    {
        System.Globalization.Calendar calendar = System.Globalization.CultureInfo.InvariantCulture.Calendar;
        System.DateTime time = new System.DateTime(year, 1, 1, 1, 1, 1);
        // An offset of 3 from the week start (a Thursday when weeks start Monday) gives 53 weeks,
        // as does 2 in a leap year; otherwise 52.
        if (DateRuleCalculator.DaysBetweenWeekdays(time.DayOfWeek, weekStart) == 3)
        {
            return 53;
        }
        if (calendar.IsLeapYear(year) && DateRuleCalculator.DaysBetweenWeekdays(time.DayOfWeek, weekStart) == 2)
        {
            return 53;
        }
        return 52;
    }

    internal static System.DateTime NthWeekdayOfIsoYear(int year, NthWeekday rule, System.DayOfWeek weekStart)
    {
        // Zero is rejected because ResolveFromEnd would leave it as 0 and the result would land a
        // week before the first week.
        if (rule.NthOccurrence() == 0)
        {
            throw new System.ArgumentException("ByDay. NthOccurrence it can not be equal 0 parameter of function GetDateInIsoYear.");
        }
        System.DateTime dateTime = DateRuleCalculator.FirstWeekdayOfYear(year, weekStart);
        int num = DateRuleCalculator.DaysBetweenWeekdays(rule.Weekday(), weekStart);
        int num2 = DateRuleCalculator.ResolveFromEnd(rule.NthOccurrence(), DateRuleCalculator.GetIsoWeeksInYear(year, weekStart));
        dateTime = dateTime.AddDays((double)num);
        return dateTime.AddDays((double)(7 * (num2 - 1)));
    }

    /// <summary>
    /// Returns the start of week 1: if Jan 1 is more than 3 days past the week start, week 1 begins
    /// the following week, otherwise it begins on or before Jan 1. With a Monday start, Jan 1 on a
    /// Friday gives offset 4, so +3 days = Jan 4, and Jan 1 on a Thursday gives offset 3, so -3
    /// days = Dec 29 of the previous year.
    /// </summary>
    internal static System.DateTime FirstWeekdayOfYear(int year, System.DayOfWeek weekStart)
    {
        System.DateTime dateTime = new System.DateTime(year, 1, 1, 0, 0, 0);
        int num = DateRuleCalculator.DaysBetweenWeekdays(dateTime.DayOfWeek, weekStart);
        if (num > 3)
        {
            return dateTime.AddDays((double)(7 - num));
        }
        return dateTime.AddDays((double)(-(double)num));
    }

    /// <summary>
    /// Non-negative indexes, including 0, pass through unchanged; -1 maps to count and -count to 1.
    /// </summary>
    internal static int ResolveFromEnd(int index, int count)
    {
        if (index >= 0)
        {
            return index;
        }
        return count + index + 1;
    }

    private static System.DateTime NthWeekdayFrom(System.DateTime start, NthWeekday rule)
    {
        return DateRuleCalculator.NextWeekday(start, rule.Weekday()).AddDays((double)(7 * (rule.NthOccurrence() - 1)));
    }

    /// <summary>
    /// Moves forward 0 to 6 days, keeping start if it already matches: Friday (5) to Monday (1) is
    /// 1+7-5 = 3 days.
    /// </summary>
    private static System.DateTime NextWeekday(System.DateTime start, System.DayOfWeek dayOfWeek)
    {
        int num = System.Convert.ToInt32(start.DayOfWeek);
        int num2 = System.Convert.ToInt32(dayOfWeek);
        return start.AddDays((double)(num2 + ((num <= num2) ? 0 : 7) - num));
    }

    internal static System.DateTime StartOfWeekOf(System.DateTime date, System.DayOfWeek weekStart)
    {
        System.DateTime dateTime = date.AddDays((double)(-(double)DateRuleCalculator.DaysBetweenWeekdays(date.DayOfWeek, weekStart)));
        // The time is cleared so the result is midnight at the week's start.
        dateTime = new System.DateTime(dateTime.Year, dateTime.Month, dateTime.Day, 0, 0, 0);
        return dateTime;
    }

    /// <summary>
    /// Gives the days from weekStart forward to day, in 0..6: Sunday (0) against a Monday (1) start
    /// is -1, wrapped to 6.
    /// </summary>
    internal static int DaysBetweenWeekdays(System.DayOfWeek day, System.DayOfWeek weekStart)
    {
        int result_ = (int)day;
        result_ -= (int)weekStart;
        if (result_ < 0)
        {
            return 7 + result_;
        }
        return result_;
    }
}

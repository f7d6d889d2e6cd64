/*
 * Builds a calendar rule node from a recurrence stored in one of two forms. A nonzero start offset
 * selects the offset form. Otherwise the week position and day kind select the positional form,
 * and each is -1 while unset. Constructors and setters fill the fields, and BuildRule reads them
 * back through the getters, so BuildRule reflects whatever was set last.
 */
using System;
using RenvoNex.Outlook;

internal class CalendarRecurrence2 : RecurrenceBase
{
    /// <summary>
    /// Held as a raw int so that -1 can mark "not set" outside the enum's declared values;
    /// GetWeekStartValue exposes that raw value.
    /// </summary>
    private int weekStart;
    private int day;
    private int startOffset;

    public CalendarRecurrence2()
    {
        // -1 marks week and day as unset, and a zero offset makes BuildRule take the positional
        // branch.
        weekStart = (-1);
        day = (-1);
        startOffset = 0;
    }

    public CalendarRecurrence2(int startOffset, int interval)
        : this()
    {
        // Zero is accepted here; BuildRule only replaces a Count of -1, so a Count of 0 reaches
        // the built node unchanged.
        if (interval < 0)
        {
            throw new ArgumentException("Interval should be >= 0.");
        }
        // No range check here, unlike SetStartOffset, so any nonzero value passed in selects the
        // offset form in BuildRule.
        this.startOffset = startOffset;
        Count = interval;
    }

    public CalendarRecurrence2(WeekOfMonth weekStart, OutlookCalendarDay day, int interval)
        : this()
    {
        if (interval < 0)
        {
            throw new ArgumentException("Interval should be >= 0.");
        }
        this.weekStart = (int)weekStart;
        this.day = (int)day;
        Count = interval;
    }

    internal int GetDayValue()
    {
        return day;
    }

    public OutlookCalendarDay GetDay()
    {
        return (OutlookCalendarDay)day;
    }

    public void SetDay(OutlookCalendarDay value)
    {
        day = (int)value;
    }

    public int GetStartOffset()
    {
        return startOffset;
    }

    public void SetStartOffset(int value)
    {
        // Accepts only 1 through 31, so this setter can never put the offset back to zero, and the
        // positional form can't be reselected through it.
        if (value < 1)
        {
            throw new ArgumentException("StartOffset should be 0< and <=31 .");
        }
        if (value > 31)
        {
            throw new ArgumentException("StartOffset should be 0< and <=31 .");
        }
        startOffset = value;
    }

    internal int GetWeekStartValue()
    {
        return weekStart;
    }

    public WeekOfMonth GetWeekStart2()
    {
        return (WeekOfMonth)weekStart;
    }

    public void SetWeekStart(WeekOfMonth value)
    {
        weekStart = (int)value;
    }

    internal override CalendarNode BuildRule()
    {
        CalendarDayBuilder builder = null;
        ScalarItem pattern = null;
        OutlookCalendarDay calendarDay = default(OutlookCalendarDay);
        // The offset form wins whenever the offset is nonzero, even if week and day were also set.
        if (GetStartOffset() != 0)
        {
            pattern = new ScalarItem();
            // A Count of -1 becomes 1. For example, Count 3 with offset 15 gives a node with count
            // 3 and amount 15.
            pattern.SetCount((GetCount() != -1) ? GetCount() : 1);
            pattern.SetAmount(GetStartOffset());
            return pattern;
        }
        builder = new CalendarDayBuilder();
        builder.SetCount((GetCount() == -1) ? 1 : GetCount());
        if (GetWeekStart2() != (WeekOfMonth)(-1))
        {
            // The position is one less than the stored week value, so a week value of 2 becomes
            // position 1. When the week is unset this step is skipped and the builder keeps its
            // own default.
            builder.SetPosition((ImportanceLevel3)((int)GetWeekStart2() - 1));
        }
        // A day value outside the cases below leaves the builder's day kind unset.
        if (GetDay() != (OutlookCalendarDay)(-1))
        {
            calendarDay = GetDay();
            switch (calendarDay)
            {
                case OutlookCalendarDay.Monday:
                    builder.SetDayKind(TierKind.Monday);
                    break;
                case OutlookCalendarDay.Tuesday:
                    builder.SetDayKind(TierKind.Tuesday);
                    break;
                case OutlookCalendarDay.Wednesday:
                    builder.SetDayKind(TierKind.Wednesday);
                    break;
                case OutlookCalendarDay.Thursday:
                    builder.SetDayKind(TierKind.Thursday);
                    break;
                case OutlookCalendarDay.Friday:
                    builder.SetDayKind(TierKind.Friday);
                    break;
                case OutlookCalendarDay.Saturday:
                    builder.SetDayKind(TierKind.Saturday);
                    break;
                case OutlookCalendarDay.Sunday:
                    builder.SetDayKind(TierKind.Sunday);
                    break;
                case OutlookCalendarDay.Day:
                    builder.SetDayKind(TierKind.Day);
                    break;
                case OutlookCalendarDay.WeekDay:
                    builder.SetDayKind(TierKind.Weekday);
                    break;
                case OutlookCalendarDay.WeekendDay:
                    builder.SetDayKind(TierKind.WeekendDay);
                    break;
            }
        }
        return builder;
    }
}

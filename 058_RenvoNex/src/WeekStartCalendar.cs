/*
 * Holds a recurrence rule whose week starts on a settable day, and every constructor sets that day
 * to Monday. The constructors that take a start date or int together with an interval reject
 * negative intervals. SetStartDay rejects values above 7, and CreateRule turns the rule into a
 * daily pattern that carries its count.
 */
using System;
using RenvoNex.Outlook;

internal partial class WeekStartCalendar : RecurrenceRuleBase
{
    public WeekStartCalendar(DateTime startDate)
        : base(startDate)
    {
        this.startDay = OutlookCalendarDay.Monday;
    }

    public WeekStartCalendar(int interval)
        : base(interval)
    {
        this.startDay = OutlookCalendarDay.Monday;
    }

    public WeekStartCalendar(DateTime startDate, int interval)
        : base(startDate, interval)
    {
        this.startDay = OutlookCalendarDay.Monday;
        // The check runs after the base constructor, so the base receives the interval before it
        // is rejected.
        if (interval < 0)
        {
            throw new ArgumentException("Interval should be >= 0.");
        }
    }

    public WeekStartCalendar(int startDate, int interval)
        : base(startDate, interval)
    {
        this.startDay = OutlookCalendarDay.Monday;
        if (interval < 0)
        {
            throw new ArgumentException("Interval should be >= 0.");
        }
    }

    internal WeekStartCalendar()
    {
        this.startDay = OutlookCalendarDay.Monday;
    }

    /// <summary>
    /// Gets the day of the week that starts the week.
    /// </summary>
    /// <value>OutlookCalendarDay</value>
    internal OutlookCalendarDay GetStartDay()
    {
        return this.startDay;
    }

    /// <summary>
    /// Sets the day of the week that starts the week.
    /// </summary>
    /// <value>OutlookCalendarDay</value>
    internal void SetStartDay(OutlookCalendarDay value)
    {
        if ((int)value > 7)
        {
            throw new ArgumentOutOfRangeException("StartDay");
        }
        this.startDay = value;
    }

    internal override DataObject CreateRule()
    {
        DailyRecurrencePattern2 pattern = new DailyRecurrencePattern2();
        // A count of -1 is passed on as 1, and any other count, such as 5, is passed unchanged.
        pattern.dcg((GetCount() == -1) ? 1 : GetCount());
        return pattern;
    }
}

using System;

internal partial class WeeklyPattern : RecurrenceBase
{
    /// <summary>
    /// Initializes a new instance of the recurrence class.
    /// </summary>
    /// <param name="date">A DateTime object specifying start of the event</param>
    public WeeklyPattern(DateTime date)
        : base(date)
    {
        startDay = RenvoNex.Outlook.OutlookCalendarDay.Monday;
    }

    /// <summary>
    /// Initializes a new instance of the recurrence class.
    /// </summary>
    /// <param name="numberOfOccurrences">Number of occurrences</param>
    public WeeklyPattern(int numberOfOccurrences)
        : base(numberOfOccurrences)
    {
        startDay = RenvoNex.Outlook.OutlookCalendarDay.Monday;
    }

    /// <summary>
    /// Initializes a new instance of the recurrence class.
    /// </summary>
    /// <param name="date">A DateTime object specifying start of the event</param>
    /// <param name="interval">Repeat interval of the event</param>
    public WeeklyPattern(DateTime date, int interval)
        : base(date, interval)
    {
        startDay = RenvoNex.Outlook.OutlookCalendarDay.Monday;
        // The interval is checked only after the base constructor has already run with it.
        if (interval < 0)
            throw new ArgumentException("Interval should be >= 0.");
    }

    /// <summary>
    /// Initializes a new instance of the recurrence class.
    /// </summary>
    /// <param name="numberOfOccurrences">Number of occurrences</param>
    /// <param name="interval">Repeat interval of the event</param>
    public WeeklyPattern(int numberOfOccurrences, int interval)
        : base(numberOfOccurrences, interval)
    {
        startDay = RenvoNex.Outlook.OutlookCalendarDay.Monday;
        if (interval < 0)
            throw new ArgumentException("Interval should be >= 0.");
    }

    internal WeeklyPattern()
    {
        startDay = RenvoNex.Outlook.OutlookCalendarDay.Monday;
    }

    internal RenvoNex.Outlook.OutlookCalendarDay GetStartDay()
    {
        return startDay;
    }

    /// <summary>
    /// Sets the first day of the week.
    /// </summary>
    internal void SetStartDay(RenvoNex.Outlook.OutlookCalendarDay value)
    {
        // Only the upper bound is checked. A negative value cast to the enum still passes.
        if ((int)value > 7)
            throw new ArgumentOutOfRangeException("StartDay");

        this.startDay = value;
    }

    internal override CalendarNode BuildRule()
    {
        ResponseSerializer result = new ResponseSerializer();
        // A count of -1 becomes 1 in the template; any other count is passed through as is.
        result.SetCount((GetCount() == -1) ? 1 : GetCount());

        return result;
    }
}

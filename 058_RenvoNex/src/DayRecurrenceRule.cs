/*
 * Holds one day-based recurrence rule and converts it into a service recurrence object. A rule is
 * either a fixed day number held in StartOffset, or a day position paired with a day of the week.
 * ToServiceRecurrence picks the form by whether StartOffset is nonzero. A value of -1 in
 * dayPosition or dayType marks that part as unset, so it is left off the result.
 */
using RenvoNex.Outlook;
using System;
using RenvoNex.Implementation.Parsing.Calendar;
using RenvoNex.Implementation.Webservice.Reference;


internal class DayRecurrenceRule : RecurrencePattern
{
    /// <summary>
    /// -1 means no position was given, and ToServiceRecurrence then leaves DayOfWeekIndex unset.
    /// </summary>
    private int dayPosition;
    private int dayType;
    /// <summary>
    /// Backs StartOffset; the default 0 selects the day-of-week form in ToServiceRecurrence.
    /// </summary>
    private int count;

    public DayRecurrenceRule()
    {
        this.dayPosition = -1;
        this.dayType = -1;
        this.count = 0;
    }

    /// <summary>
    /// Fixed-day form: count is stored directly, without the 1 to 31 check that the StartOffset
    /// setter applies, and interval goes to the inherited Count.
    /// </summary>
    public DayRecurrenceRule(int count, int interval)
        : this()
    {
        if (interval < 0)
            throw new ArgumentException("Interval should be >= 0.");
        this.count = count;
        this.Count = interval;
    }

    /// <summary>
    /// Day-of-week form: count stays 0, so ToServiceRecurrence builds a DayOfWeekRecurrence.
    /// </summary>
    public DayRecurrenceRule(DayPosition position, OutlookCalendarDay day, int interval)
        : this()
    {
        if (interval < 0)
            throw new ArgumentException("Interval should be >= 0.");
        this.dayPosition = (int)position;
        this.dayType = (int)day;
        this.Count = interval;
    }

    internal int DayOfWeekIndex
    {
        get
        {
            return this.dayType;
        }
    }


    public OutlookCalendarDay DayOfWeek
    {
        get
        {
            return (OutlookCalendarDay)this.dayType;
        }
        set
        {
            this.dayType = (int)value;
        }
    }

    public int StartOffset
    {
        get
        {
            return this.count;
        }
        set
        {
            // Only 1 through 31 pass, so once an offset is set this setter cannot bring it back to
            // 0.
            if (value > 31 || value < 1)
                throw new ArgumentException("StartOffset should be 0< and <=31 .");
            this.count = value;
        }
    }

    internal int DayPositionIndex
    {
        get
        {
            return this.dayPosition;
        }
    }

    public DayPosition DayPosition
    {
        get
        {
            return (DayPosition)this.dayPosition;
        }
        set
        {
            this.dayPosition = (int)value;
        }

    }


    internal override AbstractEntity ToServiceRecurrence()
    {
        // A nonzero offset takes precedence over any position or day that is also set; for
        // example, offset 15 yields an IndexedValue whose number is 15.
        if (this.StartOffset != 0)
        {
            var retVal = new IndexedValue();
            // When GetCount() returns -1, the index falls back to 1.
            retVal.SetIndex(this.GetCount() != -1 ? this.GetCount() : 1);
            retVal.SetNumber(this.StartOffset);
            return retVal;
        }

        var recurrence = new DayOfWeekRecurrence();
        recurrence.SetIndex(this.GetCount() == -1 ? 1 : this.GetCount());
        if (this.DayPosition != (DayPosition)(-1))
            recurrence.DayOfWeekIndex = (DayOfWeekIndexType)((int)this.DayPosition - 1);
        if (this.DayOfWeek != (OutlookCalendarDay)(-1))
        {
            // A value not matched by any case leaves DayOfWeek at its default.
            switch (this.DayOfWeek)
            {
                case OutlookCalendarDay.Monday:
                    recurrence.DayOfWeek = DayOfWeekType.Monday;
                    break;
                case OutlookCalendarDay.Tuesday:
                    recurrence.DayOfWeek = DayOfWeekType.Tuesday;
                    break;
                case OutlookCalendarDay.Wednesday:
                    recurrence.DayOfWeek = DayOfWeekType.Wednesday;
                    break;
                case OutlookCalendarDay.Thursday:
                    recurrence.DayOfWeek = DayOfWeekType.Thursday;
                    break;
                case OutlookCalendarDay.Friday:
                    recurrence.DayOfWeek = DayOfWeekType.Friday;
                    break;
                case OutlookCalendarDay.Saturday:
                    recurrence.DayOfWeek = DayOfWeekType.Saturday;
                    break;
                case OutlookCalendarDay.Sunday:
                    recurrence.DayOfWeek = DayOfWeekType.Sunday;
                    break;
                case OutlookCalendarDay.Day:
                    recurrence.DayOfWeek = DayOfWeekType.Day;
                    break;
                case OutlookCalendarDay.WeekDay:
                    recurrence.DayOfWeek = DayOfWeekType.Weekday;
                    break;
                case OutlookCalendarDay.WeekendDay:
                    recurrence.DayOfWeek = DayOfWeekType.WeekendDay;
                    break;
            }
        }

        return recurrence;
    }
}

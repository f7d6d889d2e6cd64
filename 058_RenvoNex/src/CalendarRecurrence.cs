/*
 * Stores a pattern either as a fixed day of a month or as an nth weekday of a month, and turns it
 * into a calendar rule node. The fields use -1 for an unset weekday or week and 0 for an unset day
 * of month. BuildRule picks the node type by whether a day of month is set, and the month defaults
 * to the current one.
 */
using System;
using RenvoNex.Outlook;

internal class CalendarRecurrence : RecurrenceBase
{
    private int m_dayOfWeek;
    private int m_month;
    private int m_dayOfMonth;
    private int m_nthWeek;

    public CalendarRecurrence() : base() 
    {
        this.m_month = DateTime.Now.Month;
        this.m_dayOfMonth = 0;
        this.m_nthWeek = -1;
        this.m_dayOfWeek = -1;
    }

    /// <summary>
    /// Sets the field directly, so the 1 to 31 range check in the DayOfMonth setter is not applied
    /// here.
    /// </summary>
    public CalendarRecurrence(int dayOfMonth, DayPositionCode calendarRecurrencePeriod)
        : this()
    {
        this.m_dayOfMonth = dayOfMonth;
        this.m_month = (int)calendarRecurrencePeriod;
    }

    public CalendarRecurrence(OutlookCalendarDay dayOfWeek, DayPositionCode calendarRecurrencePeriod, WeekOfMonth calendarNthWeek)
        : this()
    {
        this.m_dayOfWeek = (int)dayOfWeek;
        this.m_month = (int)calendarRecurrencePeriod;
        this.m_nthWeek = (int)calendarNthWeek;
    }

    internal int GetWeekdayValue()
    {
        return this.m_dayOfWeek;
    }

    public OutlookCalendarDay Weekday
    {
        get { return (OutlookCalendarDay)this.m_dayOfWeek; }
        set { this.m_dayOfWeek = (int)value; }
    }

    public int DayOfMonth
    {
        get { return this.m_dayOfMonth; }
        set 
        {
            if (value < 1 || value > 31)
                throw new ArgumentException();
            // A day of month cannot be set once a weekday or a week above zero has been chosen.
            if (this.m_dayOfWeek > 0 || this.m_nthWeek > 0)
                throw new ArgumentException();
            this.m_dayOfMonth = value;
        }
    }

    public WeekOfMonth Occurrence
    {
        get { return (WeekOfMonth)this.m_nthWeek; }
        set { this.m_nthWeek = (int)value; }
    }

    internal int MonthValue
    {
        get { return this.m_month; }
    }

    public DayPositionCode Month
    {
        get { return (DayPositionCode)this.m_month; }
        set { this.m_month = (int)value; }
    }

    internal override CalendarNode BuildRule()
    {
        if (this.DayOfMonth != 0)
        {
            ObjectBase data = new ObjectBase();
            data.SetIndex(this.DayOfMonth);
            // Month is shifted down by one for the node, so a Month value of 3 becomes position 2;
            // Occurrence and the weekday branch's Month are shifted the same way.
            data.SetLevel((DayPosition)((int)this.Month - 1));
            return data;
        }
        else
        {
            DayOfWeekSetting data = new DayOfWeekSetting();
            if (this.m_nthWeek != -1)
                data.SetOrdinal((ImportanceLevel3)((int)this.Occurrence - 1));
            if (this.m_dayOfWeek != -1)
                data.SetDayName(this.Weekday.ToString());
            data.SetDayIndex((DayPosition)((int)this.Month - 1));
            return data;
        }
    }
}

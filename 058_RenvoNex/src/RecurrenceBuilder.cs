/*
 * Collects a month plus either a fixed day of month or a weekday with its position, and BuildValue
 * turns them into a web service entity. Day and position use -1 to mean unset, while day of month
 * uses 0. BuildValue checks these markers to choose between a dated form and a relative form.
 */
using System;
using System.Runtime.CompilerServices;
using RenvoNex.Implementation.Parsing.Calendar;
using RenvoNex.Implementation.Webservice.Reference;
using RenvoNex.Outlook;

internal class RecurrenceBuilder : RecurrencePattern
{
    private int day;
    private int month;
    private int dayOfMonth;
    private int position;

    public RecurrenceBuilder()
    {
        // Month defaults to the current month, and the -1 and 0 values mark the other fields as
        // unset.
        month = DateTime.Now.Month;
        dayOfMonth = 0;
        position = -1;
        day = -1;
    }

    public RecurrenceBuilder(int dayOfMonth, CalendarMonth month)
        : this()
    {
        this.dayOfMonth = dayOfMonth;
        this.month = (int)month;
    }

    public RecurrenceBuilder(OutlookCalendarDay day, CalendarMonth month, DayPosition position)
        : this()
    {
        this.day = (int)day;
        this.month = (int)month;
        this.position = (int)position;
    }

    [SpecialName]
    internal int GetDayValue()
    {
        return day;
    }

    [SpecialName]
    public OutlookCalendarDay GetDay()
    {
        return (OutlookCalendarDay)day;
    }

    [SpecialName]
    public void SetDay(OutlookCalendarDay value)
    {
        day = (int)value;
    }

    [SpecialName]
    public int GetDayOfMonth()
    {
        return dayOfMonth;
    }

    [SpecialName]
    public void SetDayOfMonth(int value)
    {
        // Accepts only values from 1 to 31, and only while neither position nor day has a positive
        // value, so a fixed day is not added to a rule that already names a weekday or position.
        if (value > 31 || value < 1)
        {
            throw new ArgumentException();
        }
        if (position > 0 || day > 0)
        {
            throw new ArgumentException();
        }
        dayOfMonth = value;
    }

    [SpecialName]
    public DayPosition GetPosition()
    {
        return (DayPosition)position;
    }

    [SpecialName]
    public void SetPosition(DayPosition value)
    {
        position = (int)value;
    }

    [SpecialName]
    internal int GetMonthValue()
    {
        return month;
    }

    [SpecialName]
    public CalendarMonth GetMonth()
    {
        return (CalendarMonth)month;
    }

    [SpecialName]
    public void SetMonth(CalendarMonth value)
    {
        month = (int)value;
    }

    internal override AbstractEntity BuildValue()
    {
        // A nonzero day of month selects the YearMonthDate form, and any day or position that was
        // set is ignored.
        if (GetDayOfMonth() != 0)
        {
            YearMonthDate date = new YearMonthDate();
            date.SetYear(GetDayOfMonth());
            // Enum values are shifted down by one, so a CalendarMonth of 3 becomes MonthNamesType
            // 2; the position gets the same shift before it becomes a DayOfWeekIndexType.
            date.SetMonth((MonthNamesType)((int)GetMonth() - 1));
            return date;
        }

        RelativeRecurrenceDto pattern = new RelativeRecurrenceDto();
        // An unset position or day is left off the pattern, but the month is always written.
        if (GetPosition() != (DayPosition)(-1))
        {
            pattern.SetDayOfWeekIndex((DayOfWeekIndexType)((int)GetPosition() - 1));
        }
        if (GetDay() != (OutlookCalendarDay)(-1))
        {
            pattern.SetDayName(GetDay().ToString());
        }
        pattern.SetMonthName((MonthNamesType)((int)GetMonth() - 1));
        return pattern;
    }
}

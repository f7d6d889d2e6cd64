/*
 * Weekly recurrence that lists the weekdays it falls on. BuildRule turns the count, the week start
 * and Days into a WeeklyDaysSpecification node.
 */
using System;
using RenvoNex.Outlook;

internal class WeekdayList : RecurrenceBase
{
    private OutlookCalendarDay[] m_dayOfWeek;

    public WeekdayList(DateTime date)
        : base(date)
    {
    }

    public WeekdayList(int count)
        : base(count)
    {
    }

    public WeekdayList(DateTime date, int interval)
        : base(date, interval)
    {
    }

    public WeekdayList(int count, int interval)
        : base(count, interval)
    {
    }

    internal WeekdayList()
    {
    }

    public OutlookCalendarDay[] Days
    {
        get 
        {
            return this.m_dayOfWeek;
        }
        set
        {
            this.m_dayOfWeek = value;
        }
    }

    internal override CalendarNode BuildRule()
    {
        WeeklyDaysSpecification data = new WeeklyDaysSpecification();
        // An unset count of -1 is written as 1.
        data.SetCount(this.GetCount() != -1 ? this.GetCount() : 1);

        // Days are written only when a week start has also been set; otherwise the node carries
        // just the count.
        if ((int)this.GetWeekStart() != -1 && this.Days != null)
        {
            bool first = true;
            // Days are joined with single spaces, e.g. Monday and Friday give "Monday Friday";
            // no days are written when Days is null.
            foreach (OutlookCalendarDay d in this.Days)
            {
                string ss = data.GetDays();
                // The first day gets no separator, so the list never starts with a space.
                string separator = first ? string.Empty : ' '.ToString();
                data.SetDays(ss + separator + d);
                first = false;
            }
        }
        return data;
    }
}

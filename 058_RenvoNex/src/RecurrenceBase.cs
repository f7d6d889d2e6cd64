/*
 * Turns recurrence settings into RecurrenceRuleProperty objects. Each static Convert method builds
 * a RecurrenceRule3 with a fixed frequency string and its argument's interval. It copies Until and
 * Count only when they differ from their unset markers, then adds the day, month and position
 * parts for its frequency. Every converter finishes by setting the week start through
 * ToByDayValue. The instance part keeps the same kind of settings with those unset defaults and
 * leaves BuildRule to subclasses; the converters read only their argument and keep no state
 * between calls.
 */
using RenvoNex.Outlook;
using System;

internal abstract class RecurrenceBase
{
    /// <summary>
    /// Day the week is taken to begin on; Monday unless set.
    /// </summary>
    protected internal OutlookCalendarDay WeekStart;

    /// <summary>
    /// -1 marks an unset count. The converters copy a count only when it is above -1, so 0 is still
    /// written to the rule.
    /// </summary>
    protected internal int Count;

    /// <summary>
    /// Defaults to 0. Unlike Count and Until, the converters apply no unset test to the interval
    /// and pass it straight to the RecurrenceRule3 constructor.
    /// </summary>
    protected internal int Interval;

    /// <summary>
    /// DateTime.MinValue marks an unset end date; the converters write Until only for any other
    /// value.
    /// </summary>
    protected internal DateTime Until;

    internal abstract CalendarNode BuildRule();

    /// <summary>
    /// Sets the unset markers that the converters test for: Interval 0, Until MinValue, Count -1
    /// and week start Monday. Every other constructor chains here first, so any field a constructor
    /// does not take keeps these values.
    /// </summary>
    protected RecurrenceBase()
    {
        this.Interval = 0;
        this.Until = DateTime.MinValue;
        this.Count = -1;
        this.WeekStart = OutlookCalendarDay.Monday;
    }

    /// <summary>
    /// Runs the default constructor first, so Count stays -1 and Interval stays 0.
    /// </summary>
    protected RecurrenceBase(DateTime until)
        : this()
    {
        this.Until = until;
    }

    protected RecurrenceBase(int interval)
        : this()
    {
        this.Interval = interval;
    }

    /// <summary>
    /// Chains through this(until) and then this(), so the defaults are set first, then Until, then
    /// Count; Interval stays 0.
    /// </summary>
    protected RecurrenceBase(DateTime until, int count)
        : this(until)
    {
        this.Count = count;
    }

    /// <summary>
    /// Chains through this(interval) and then this(), so Until stays MinValue while Interval and
    /// Count are overwritten in that order.
    /// </summary>
    protected RecurrenceBase(int interval, int count)
        : this(interval)
    {
        this.Count = count;
    }

    public int GetCount()
    {
        return this.Count;
    }
    public void SetCount(int value)
    {
        this.Count = value;
    }

    public int GetInterval()
    {
        return this.Interval;
    }
    public void SetInterval(int value)
    {
        this.Interval = value;
    }

    public DateTime GetUntil()
    {
        return this.Until;
    }
    public void SetUntil(DateTime value)
    {
        this.Until = value;
    }

    public OutlookCalendarDay GetWeekStart()
    {
        return this.WeekStart;
    }
    public void SetWeekStart(OutlookCalendarDay value)
    {
        this.WeekStart = value;
    }

    /// <summary>
    /// Builds a YEARLY rule. A month value above -1 becomes a ByMonth entry, and a weekday value
    /// above -1 adds a ByDay entry. A day of month from 1 to 31 becomes ByMonthDay; 0, negatives
    /// and anything above 31 are left out.
    /// </summary>
    internal static RecurrenceRuleProperty ConvertYearly(CalendarRecurrence recurrence)
    {
        RecurrenceRule3 rule = new RecurrenceRule3("YEARLY", recurrence.GetInterval());
        // Only a date later than the MinValue marker is written as Until.
        if (recurrence.GetUntil() > DateTime.MinValue)
        {
            rule.Until = new DateTimeValue(recurrence.GetUntil(), true);
        }
        if (recurrence.GetCount() > -1)
        {
            rule.Count = recurrence.GetCount();
        }
        if ((int)recurrence.Month > -1)
        {
            rule.ByMonth.Add((int)recurrence.Month);
        }
        if (recurrence.GetWeekdayValue() > -1)
        {
            // Position stays 0 when no occurrence is set. Last becomes -1, and any other
            // occurrence keeps its integer value. Example: Occurrence Last with Weekday Friday
            // adds Friday with position -1.
            int position = 0;
            bool hasOccurrence = (int)recurrence.Occurrence > -1;
            if (hasOccurrence)
            {
                bool isNotLast = recurrence.Occurrence != WeekOfMonth.Last;
                if (isNotLast)
                {
                    WeekOfMonth occurrence = recurrence.Occurrence;
                    position = (int)occurrence;
                }
                else
                {
                    position = -1;
                }
            }
            OutlookCalendarDay day = recurrence.Weekday;
            switch (day)
            {
                case OutlookCalendarDay.Monday:
                    rule.ByDay.Add(new ByDayValue(ByDayValue.rff, position));
                    break;
                case OutlookCalendarDay.Tuesday:
                    rule.ByDay.Add(new ByDayValue(ByDayValue.rfg, position));
                    break;
                case OutlookCalendarDay.Wednesday:
                    rule.ByDay.Add(new ByDayValue(ByDayValue.rfh, position));
                    break;
                case OutlookCalendarDay.Thursday:
                    rule.ByDay.Add(new ByDayValue(ByDayValue.rfi, position));
                    break;
                case OutlookCalendarDay.Friday:
                    rule.ByDay.Add(new ByDayValue(ByDayValue.rfj, position));
                    break;
                case OutlookCalendarDay.Saturday:
                    rule.ByDay.Add(new ByDayValue(ByDayValue.rfk, position));
                    break;
                case OutlookCalendarDay.Sunday:
                    rule.ByDay.Add(new ByDayValue(ByDayValue.rfe, position));
                    break;
                // A composite day empties ByDay and adds one list entry at position 0. The
                // occurrence then goes into BySetPosition instead of onto the day. Example:
                // WeekDay with Occurrence Last gives the Monday to Friday list plus BySetPosition
                // -1, which selects the last matching day of the set.
                case OutlookCalendarDay.Day:
                    rule.ByDay.Clear();
                    rule.ByDay.Add(new ByDayValue("SU,MO,TU,WE,TH,FR,SA", 0));
                    if ((int)recurrence.Occurrence > -1)
                    {
                        rule.BySetPosition.Add(recurrence.Occurrence != WeekOfMonth.Last ? (int)recurrence.Occurrence : -1);
                    }
                    break;
                case OutlookCalendarDay.WeekDay:
                    rule.ByDay.Clear();
                    rule.ByDay.Add(new ByDayValue("MO,TU,WE,TH,FR", 0));
                    if ((int)recurrence.Occurrence > -1)
                    {
                        rule.BySetPosition.Add(recurrence.Occurrence != WeekOfMonth.Last ? (int)recurrence.Occurrence : -1);
                    }
                    break;
                case OutlookCalendarDay.WeekendDay:
                    rule.ByDay.Clear();
                    rule.ByDay.Add(new ByDayValue("SU,SA", 0));
                    if ((int)recurrence.Occurrence > -1)
                    {
                        rule.BySetPosition.Add(recurrence.Occurrence != WeekOfMonth.Last ? (int)recurrence.Occurrence : -1);
                    }
                    break;
            }
        }
        // The range check keeps 0 and values above 31 out of ByMonthDay.
        bool hasDayOfMonth = recurrence.DayOfMonth > 0 && recurrence.DayOfMonth <= 31;
        if (hasDayOfMonth)
        {
            rule.ByMonthDay.Add(recurrence.DayOfMonth);
        }
        // Set on every path, so the rule carries a week start whether or not any other part was
        // added.
        rule.WeekStart = RecurrenceBase.ToByDayValue(recurrence.GetWeekStart()).rfn();
        return new RecurrenceRuleProperty(rule);
    }

    /// <summary>
    /// Follows the same steps as ConvertYearly but has no ByMonth part. GetStartOffset is used as
    /// the day of month, kept only for 1 to 31 and added before any ByDay entry. GetDay is used as
    /// the weekday and GetWeekStart2 as the occurrence.
    /// </summary>
    internal static RecurrenceRuleProperty ConvertMonthly(CalendarRecurrence2 recurrence)
    {
        RecurrenceRule3 rule = new RecurrenceRule3("MONTHLY", recurrence.GetInterval());
        if (recurrence.GetUntil() > DateTime.MinValue)
        {
            rule.Until = new DateTimeValue(recurrence.GetUntil(), true);
        }
        if (recurrence.GetCount() > -1)
        {
            rule.Count = recurrence.GetCount();
        }
        bool hasDayOfMonth = recurrence.GetStartOffset() > 0 && recurrence.GetStartOffset() <= 31;
        if (hasDayOfMonth)
        {
            rule.ByMonthDay.Add(recurrence.GetStartOffset());
        }
        if (recurrence.GetDayValue() > -1)
        {
            int position = 0;
            // GetWeekStart2 is read as the occurrence here. Last maps to -1, an unset value leaves
            // position 0, and any other value keeps its integer value.
            bool hasOccurrence = (int)recurrence.GetWeekStart2() > -1;
            if (hasOccurrence)
            {
                bool isNotLast = recurrence.GetWeekStart2() != WeekOfMonth.Last;
                if (isNotLast)
                {
                    WeekOfMonth occurrence = recurrence.GetWeekStart2();
                    position = (int)occurrence;
                }
                else
                {
                    position = -1;
                }
            }
            OutlookCalendarDay day = recurrence.GetDay();
            switch (day)
            {
                case OutlookCalendarDay.Monday:
                    rule.ByDay.Add(new ByDayValue(ByDayValue.rff, position));
                    break;
                case OutlookCalendarDay.Tuesday:
                    rule.ByDay.Add(new ByDayValue(ByDayValue.rfg, position));
                    break;
                case OutlookCalendarDay.Wednesday:
                    rule.ByDay.Add(new ByDayValue(ByDayValue.rfh, position));
                    break;
                case OutlookCalendarDay.Thursday:
                    rule.ByDay.Add(new ByDayValue(ByDayValue.rfi, position));
                    break;
                case OutlookCalendarDay.Friday:
                    rule.ByDay.Add(new ByDayValue(ByDayValue.rfj, position));
                    break;
                case OutlookCalendarDay.Saturday:
                    rule.ByDay.Add(new ByDayValue(ByDayValue.rfk, position));
                    break;
                case OutlookCalendarDay.Sunday:
                    rule.ByDay.Add(new ByDayValue(ByDayValue.rfe, position));
                    break;
                // Composite days move the occurrence into BySetPosition, the same way as in
                // ConvertYearly.
                case OutlookCalendarDay.Day:
                    rule.ByDay.Clear();
                    rule.ByDay.Add(new ByDayValue("SU,MO,TU,WE,TH,FR,SA", 0));
                    if ((int)recurrence.GetWeekStart2() > -1)
                    {
                        rule.BySetPosition.Add(recurrence.GetWeekStart2() != WeekOfMonth.Last ? (int)recurrence.GetWeekStart2() : -1);
                    }
                    break;
                case OutlookCalendarDay.WeekDay:
                    rule.ByDay.Clear();
                    rule.ByDay.Add(new ByDayValue("MO,TU,WE,TH,FR", 0));
                    if ((int)recurrence.GetWeekStart2() > -1)
                    {
                        rule.BySetPosition.Add(recurrence.GetWeekStart2() != WeekOfMonth.Last ? (int)recurrence.GetWeekStart2() : -1);
                    }
                    break;
                case OutlookCalendarDay.WeekendDay:
                    rule.ByDay.Clear();
                    rule.ByDay.Add(new ByDayValue("SU,SA", 0));
                    if ((int)recurrence.GetWeekStart2() > -1)
                    {
                        rule.BySetPosition.Add(recurrence.GetWeekStart2() != WeekOfMonth.Last ? (int)recurrence.GetWeekStart2() : -1);
                    }
                    break;
            }
        }
        rule.WeekStart = RecurrenceBase.ToByDayValue(recurrence.GetWeekStart()).rfn();
        return new RecurrenceRuleProperty(rule);
    }

    /// <summary>
    /// Builds a WEEKLY rule from the Days array. A null or empty array leaves ByDay empty, and
    /// single weekdays are added with no position.
    /// </summary>
    internal static RecurrenceRuleProperty ConvertWeekly(WeekdayList recurrence)
    {
        RecurrenceRule3 rule = new RecurrenceRule3("WEEKLY", recurrence.GetInterval());
        if (recurrence.GetUntil() > DateTime.MinValue)
        {
            rule.Until = new DateTimeValue(recurrence.GetUntil(), true);
        }
        bool hasCount = recurrence.GetCount() > -1;
        if (hasCount)
        {
            rule.Count = recurrence.GetCount();
        }
        bool hasDays = recurrence.Days != null && recurrence.Days.Length > 0;
        if (hasDays)
        {
            // Entries are handled in array order. A composite day clears everything before it,
            // while later single days are appended after it. Example: Days {Monday, WeekDay,
            // Saturday} ends with the Monday to Friday list followed by Saturday.
            for (int i = 0; i < recurrence.Days.Length; i++)
            {
                OutlookCalendarDay day = recurrence.Days[i];
                switch (day)
                {
                    case OutlookCalendarDay.Monday:
                        rule.ByDay.Add(ByDayValue.rff);
                        break;
                    case OutlookCalendarDay.Tuesday:
                        rule.ByDay.Add(ByDayValue.rfg);
                        break;
                    case OutlookCalendarDay.Wednesday:
                        rule.ByDay.Add(ByDayValue.rfh);
                        break;
                    case OutlookCalendarDay.Thursday:
                        rule.ByDay.Add(ByDayValue.rfi);
                        break;
                    case OutlookCalendarDay.Friday:
                        rule.ByDay.Add(ByDayValue.rfj);
                        break;
                    case OutlookCalendarDay.Saturday:
                        rule.ByDay.Add(ByDayValue.rfk);
                        break;
                    case OutlookCalendarDay.Sunday:
                        rule.ByDay.Add(ByDayValue.rfe);
                        break;
                    case OutlookCalendarDay.Day:
                        rule.ByDay.Clear();
                        rule.ByDay.Add(new ByDayValue("SU,MO,TU,WE,TH,FR,SA", 0));
                        break;
                    case OutlookCalendarDay.WeekDay:
                        rule.ByDay.Clear();
                        rule.ByDay.Add(new ByDayValue("MO,TU,WE,TH,FR", 0));
                        break;
                    case OutlookCalendarDay.WeekendDay:
                        rule.ByDay.Clear();
                        rule.ByDay.Add(new ByDayValue("SU,SA", 0));
                        break;
                }
            }
        }
        rule.WeekStart = RecurrenceBase.ToByDayValue(recurrence.GetWeekStart()).rfn();
        return new RecurrenceRuleProperty(rule);
    }

    /// <summary>
    /// Builds a DAILY rule with only interval, Until, Count and week start; it adds no day or month
    /// parts.
    /// </summary>
    internal static RecurrenceRuleProperty ConvertDaily(WeeklyPattern recurrence)
    {
        RecurrenceRule3 rule = new RecurrenceRule3("DAILY", recurrence.GetInterval());
        rule.Frequency = "DAILY";
        // Compares with != rather than >; since no DateTime is below MinValue, this treats the
        // same dates as unset as the other converters do.
        bool hasUntil = recurrence.GetUntil() != DateTime.MinValue;
        if (hasUntil)
        {
            rule.Until = new DateTimeValue(recurrence.GetUntil(), true);
        }
        bool hasCount = recurrence.GetCount() > -1;
        if (hasCount)
        {
            rule.Count = recurrence.GetCount();
        }
        rule.WeekStart = RecurrenceBase.ToByDayValue(recurrence.GetWeekStart()).rfn();
        return new RecurrenceRuleProperty(rule);
    }

    /// <summary>
    /// Maps a day to a ByDayValue for the rule's week start. Single weekdays return the shared
    /// static ByDayValue members, and the three composite days return new list values at position
    /// 0. Any other value returns null.
    /// </summary>
    private static ByDayValue ToByDayValue(OutlookCalendarDay day)
    {
        switch (day)
        {
            case OutlookCalendarDay.Monday:
                return ByDayValue.rff;
            case OutlookCalendarDay.Tuesday:
                return ByDayValue.rfg;
            case OutlookCalendarDay.Wednesday:
                return ByDayValue.rfh;
            case OutlookCalendarDay.Thursday:
                return ByDayValue.rfi;
            case OutlookCalendarDay.Friday:
                return ByDayValue.rfj;
            case OutlookCalendarDay.Saturday:
                return ByDayValue.rfk;
            case OutlookCalendarDay.Sunday:
                return ByDayValue.rfe;
            case OutlookCalendarDay.Day:
                return new ByDayValue("SU,MO,TU,WE,TH,FR,SA", 0);
            case OutlookCalendarDay.WeekDay:
                return new ByDayValue("MO,TU,WE,TH,FR", 0);
            case OutlookCalendarDay.WeekendDay:
                return new ByDayValue("SU,SA", 0);
        }
        return null;
    }
}

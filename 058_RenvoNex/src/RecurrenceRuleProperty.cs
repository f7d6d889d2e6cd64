/*
 * Wraps an RRULE calendar property around a RecurrenceRule3, parsing its text through SetValue and
 * writing it back through the rule's ToString. ToRecurrence turns such a rule into a pattern
 * object chosen by frequency. It copies interval, day, month and position fields into that
 * pattern, then applies the end date, count and week start common to every pattern.
 */
using System;
using System.Collections;
using System.Text;
using RenvoNex.Outlook;

internal class RecurrenceRuleProperty : CalendarProperty
{
    private RecurrenceRule3 recurrence;

    public RecurrenceRuleProperty() : base("RRULE")
    {
        // With no text to parse, the property starts as a daily rule with interval 1, so GetValue
        // has a rule to write.
        recurrence = new RecurrenceRule3("DAILY", 1);
    }

    public RecurrenceRuleProperty(ParameterList parameters, string value) : base("RRULE", parameters)
    {
        SetValue(value);
    }

    public RecurrenceRuleProperty(RecurrenceRule3 recurrence) : base("RRULE")
    {
        this.recurrence = recurrence;
    }

    public RecurrenceRuleProperty(ParameterList parameters, RecurrenceRule3 recurrence) : base("RRULE", parameters)
    {
        this.recurrence = recurrence;
    }

    public virtual RecurrenceRule3 Recurrence
    {
        get { return recurrence; }
    }

    protected internal override void SetValue(string value)
    {
        recurrence = new RecurrenceRule3(value);
    }

    protected internal override string GetValue()
    {
        return Recurrence.ToString();
    }

    /// <summary>
    /// Builds the repeat pattern that matches the rule held by the property.
    /// </summary>
    internal static RecurrenceBase ToRecurrence(RecurrenceRuleProperty property)
    {
        RecurrenceRule3 rule = property.Recurrence;
        RecurrenceBase result = null;
        // A negative interval is clamped to 0 before it reaches any pattern.
        int interval = rule.Interval >= 0 ? rule.Interval : 0;
        string dayCodes = string.Empty;

        // Joins the day codes of every ByDay entry with commas, so two entries give "code1,code2";
        // the string stays empty when ByDay is null or empty.
        if (rule.ByDay != null && rule.ByDay.Count > 0)
        {
            StringBuilder builder = new StringBuilder(((ByDayValue)rule.ByDay[0]).GetDayCode());
            for (int i = 1; i < rule.ByDay.Count; i++)
            {
                builder.Append(",");
                builder.Append(((ByDayValue)rule.ByDay[i]).GetDayCode());
            }
            dayCodes = builder.ToString();
        }

        switch (rule.Frequency)
        {
            case "DAILY":
                // Daily rules carry only the interval, and any ByDay, ByMonthDay or position
                // values are ignored.
                result = new WeeklyPattern(interval);
                break;

            case "WEEKLY":
                WeekdayList weekly = new WeekdayList(interval);
                result = weekly;
                if (rule.ByDay != null && rule.ByDay.Count > 0)
                {
                    ArrayList days = new ArrayList();
                    // Each ByDay entry adds one day, and the array replaces the pattern's day list
                    // only when ByDay has entries.
                    foreach (ByDayValue day in rule.ByDay)
                    {
                        days.Add(day.GetDay());
                    }
                    weekly.Days = (OutlookCalendarDay[])days.ToArray(typeof(OutlookCalendarDay));
                }
                break;

            case "MONTHLY":
                CalendarRecurrence2 monthly = new CalendarRecurrence2();
                result = monthly;
                result.SetInterval(interval);
                if (rule.ByMonthDay != null && rule.ByMonthDay.Count > 0)
                {
                    monthly.SetStartOffset((int)rule.ByMonthDay[0]);
                }
                if (rule.ByDay != null && !string.IsNullOrEmpty(dayCodes))
                {
                    // The whole joined string goes to ByDayValue, while the week of month comes
                    // from the first entry's offset, with -1 meaning the last week.
                    monthly.SetDay(new ByDayValue(dayCodes, 0).GetDay());
                    int offset = ((ByDayValue)rule.ByDay[0]).Offset;
                    monthly.SetWeekStart(offset == -1 ? WeekOfMonth.Last : (WeekOfMonth)offset);
                }
                // This check runs after the ByDay one, so a set position, when present, replaces
                // the week taken from the day offset.
                if (rule.BySetPosition != null && rule.BySetPosition.Count > 0)
                {
                    int position = (int)rule.BySetPosition[0];
                    monthly.SetWeekStart(position == -1 ? WeekOfMonth.Last : (WeekOfMonth)position);
                }
                break;

            case "YEARLY":
                CalendarRecurrence yearly = new CalendarRecurrence();
                result = yearly;
                // The yearly pattern, like the monthly one, takes the interval through
                // SetInterval.
                result.SetInterval(interval);
                if (rule.ByMonthDay != null && rule.ByMonthDay.Count > 0)
                {
                    // Only the first entry is used, and list items must be boxed ints or the
                    // unboxing throws InvalidCastException.
                    yearly.DayOfMonth = (int)rule.ByMonthDay[0];
                }
                if (rule.ByMonth != null && rule.ByMonth.Count > 0)
                {
                    yearly.Month = (DayPositionCode)(int)rule.ByMonth[0];
                }
                if (rule.ByDay != null && !string.IsNullOrEmpty(dayCodes))
                {
                    yearly.Weekday = new ByDayValue(dayCodes, 0).GetDay();
                    int offset = ((ByDayValue)rule.ByDay[0]).Offset;
                    yearly.Occurrence = offset == -1 ? WeekOfMonth.Last : (WeekOfMonth)offset;
                }
                // As in the monthly case, a set position overrides the occurrence taken from
                // ByDay.
                if (rule.BySetPosition != null && rule.BySetPosition.Count > 0)
                {
                    int position = (int)rule.BySetPosition[0];
                    yearly.Occurrence = position == -1 ? WeekOfMonth.Last : (WeekOfMonth)position;
                }
                break;

            default:
                // Any other frequency, such as HOURLY, has no matching pattern and ends the
                // conversion.
                throw new FormatException("Unexpected value of Frequency property");
        }

        if (rule.Until != null)
        {
            result.SetUntil(rule.Until.GetDateTime());
        }
        // A negative count is not applied to the pattern.
        if (rule.Count >= 0)
        {
            result.SetCount(rule.Count);
        }
        if (!string.IsNullOrEmpty(rule.WeekStart))
        {
            result.SetWeekStart(new ByDayValue(rule.WeekStart).GetDay());
        }
        return result;
    }
}

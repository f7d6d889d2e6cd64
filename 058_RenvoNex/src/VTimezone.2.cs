using System;
using System.Collections.Generic;
using RenvoNex.Implementation.Common.Timezone;

/// <summary>
/// A rule that describes a yearly time zone transition.
/// </summary>
internal class TimeZoneRule
{
    private readonly Dictionary<int, DateTime> dateCache;
    private TransitionDay transitionDay;
    private int month;
    private TimeSpan offset;
    private TimeKind timeKind;

    /// <summary>
    /// The default constructor of TimeZoneRule
    /// </summary>
    internal TimeZoneRule() : base() {
        this.dateCache = new Dictionary<int, DateTime>();
    }
    public TransitionDay TransitionDay()
    {
        return transitionDay;
    }
    internal void SetTransitionDay(TransitionDay day)
    {
        this.transitionDay = day;
    }

    public int Year()
    {
        return month;
    }
    internal void SetYear(int value)
    {
        this.month = value;
    }

    public TimeSpan Offset()
    {
        return offset;
    }
    internal void SetOffset(TimeSpan value)
    {
        this.offset = value;
    }

    public TimeKind TimeKind()
    {
        return timeKind;
    }
    internal void SetTimeKind(TimeKind value)
    {
        this.timeKind = value;
    }

    /// <summary>
    /// To get the date of the transition in a year.
    /// </summary>
    /// <param name="year">number.</param>
    /// <returns>Datetime object.</returns>
    public DateTime GetTransitionDate(int year)
    {
        // Each year is computed once per rule, so setters called after a lookup do not change
        // years already cached.
        if (this.dateCache.ContainsKey(year)) {
            return this.dateCache[year];
        }
        DateTime date = DateTime.MinValue;
        if (this.TransitionDay().Kind() == DayKind.Value) {
            // Value kind means Ordinal() is the exact day of the month; a day outside the month
            // makes the DateTime constructor throw.
            DateTime startTime = new DateTime(year, this.Year(), this.TransitionDay().Ordinal());
            date = startTime;
        } else {
            if (this.TransitionDay().Kind() == DayKind.Less) {
                DateTime time = new DateTime(year, this.Year(), 1);
                DateTime time1 = time.AddMonths(1);
                DateTime date1 = time1.AddDays(-1);
                // An ordinal of -1 means the last matching weekday: scan back from the month's
                // last day until it is found.
                if (this.TransitionDay().Ordinal() == -1) {
                    while (date1.DayOfWeek != this.TransitionDay().Weekday()) {
                        date1 = date1.AddDays(-1);
                    }
                } else {
                    // Otherwise this finds the latest matching weekday on or before day Ordinal(),
                    // e.g. Sunday with ordinal 15 gives the last Sunday from the 15th back.
                    while (date1.Day > this.TransitionDay().Ordinal() || date1.DayOfWeek != this.TransitionDay().Weekday()) {
                        date1 = date1.AddDays(-1);
                    }
                }
                date = date1;
            } else {
                DateTime date2;
                // A positive ordinal gives the first matching weekday on or after that day. A zero
                // or negative ordinal counts back from the first of the next month, e.g. -6 in a
                // 31-day month starts at the 25th.
                if (this.TransitionDay().Ordinal() > 0) {
                    date2 = new DateTime(year, this.Year(), this.TransitionDay().Ordinal());
                } else {
                    DateTime time2 = new DateTime(year, this.Year(), 1);
                    DateTime time3 = time2.AddMonths(1);
                    date2 = time3.AddDays(this.TransitionDay().Ordinal());
                }
                // Walks forward, so the result can fall into the next month.
                while (date2.DayOfWeek != this.TransitionDay().Weekday()) {
                    date2 = date2.AddDays(1);
                }
                date = date2;
            }
        }
        // The offset is added only to a computed date, never to the MinValue default.
        if(date != DateTime.MinValue) {
            date = date.Add(this.Offset());
        }
        this.dateCache[year] = date;
        return date;
    }

    /// <summary>
    /// Override the object method.
    /// </summary>
    /// <returns>ToString value.</returns>
    public override string ToString()
    {
        // Year() is used as a 1-based index into gdw, so it must lie between 1 and that table's
        // length.
        return string.Format("{0, -10} {1, -10} {2}{3}", DateTimeZoneConverter.gdw[this.Year() - 1], this.TransitionDay(), this.Offset(), this.FormatKind(this.TimeKind()));
    }

    /// <summary>
    /// Convert the Time to string.
    /// </summary>
    /// <returns>string object.</returns>
    /// <param name="kind"> TimeKind. </param>
    public string FormatKind(TimeKind kind)
    {
        switch (kind) {
            case RenvoNex.Implementation.Common.Timezone.TimeKind.WallTime:
                return "";
            case RenvoNex.Implementation.Common.Timezone.TimeKind.StandardTime:
                return "s";
            case RenvoNex.Implementation.Common.Timezone.TimeKind.UniversalTime:
                return "u";
            default:
                // Only the three known kinds have a suffix; any other value throws.
                throw new ArgumentOutOfRangeException("value");
        }
    }
}

internal class IndexedTimeZoneRule : TimeZoneRule
{
    private int ruleIndex;

    /// <summary>
    /// The default Constructor of IndexedTimeZoneRule
    /// </summary>
    internal IndexedTimeZoneRule() : base() {
    }

    public int RuleIndex()
    {
        return ruleIndex;
    }
    internal void SetRuleIndex(int index)
    {
        this.ruleIndex = index;
    }

    /// <summary>
    /// Override the object method.
    /// </summary>
    /// <returns>ToString value.</returns>
    public override string ToString()
    {
        // The rule index is printed ahead of the base rule text.
        return string.Format("{1} {0}", base.ToString(), this.RuleIndex());
    }
}

/// <summary>
/// the structure of the transition day information
/// </summary>
internal struct TransitionDay
{
    private readonly DayKind kind;
    private readonly DayOfWeek weekday;
    private readonly int ordinal;

    /// <summary>
    /// The constructor of TransitionDay.
    /// </summary>
    /// <param name="kind"> DayKind object. </param>
    /// <param name="weekday"> The week day. </param>
    /// <param name="ordinal"> The day number. </param>
    public TransitionDay(DayKind kind, DayOfWeek weekday, int ordinal) {
        this.kind = kind;
        this.weekday = weekday;
        this.ordinal = ordinal;
    }

    /// <summary>
    /// Gets the day kind.
    /// </summary>
    public DayKind Kind()
    {
        return kind;
    }

    /// <summary>
    /// Gets the day number.
    /// </summary>
    public int Ordinal()
    {
        return ordinal;
    }

    /// <summary>
    /// Gets the week day.
    /// </summary>
    public DayOfWeek Weekday()
    {
        return weekday;
    }

    /// <summary>
    /// Override the object method.
    /// </summary>
    /// <returns>ToString value.</returns>
    public override string ToString()
    {
        if (this.kind != DayKind.Value) {
            // Non-Value kinds print operator, weekday and ordinal, e.g. ">=Sunday8"; Value prints
            // only the day number.
            return string.Format("{1}{0}{2}", this.ToString(this.kind), this.weekday, this.ordinal);
        }
        return this.ordinal.ToString();
    }

    private string ToString(DayKind kind)
    {
        switch (kind) {
            case DayKind.Value:
                return " ";
            case DayKind.Less:
                return "<=";
            case DayKind.Greater:
                return ">=";
            case DayKind.Last:
                return "last";
            default:
                throw new ArgumentOutOfRangeException("value");
        }
    }
}


/// <summary>
/// Holds a SYSTEMTIME-style transition rule read from 16 bytes: a year, a month, a weekday, a
/// week-of-month ordinal and a time of day. ReadFrom fills the fields from a stream, and
/// GetDateForYear turns the rule into a concrete date in a chosen year. TransitionDate applies
/// GetDateForYear to the stored year, and ToRecurrenceRule writes the rule as a yearly recurrence
/// string.
/// </summary>
internal sealed class SystemTimeRule
{
    private ushort year;
    private ushort month;
    private System.DayOfWeek dayOfWeek;
    private WeekOfMonth weekOfMonth;
    private ushort hour;
    private ushort minute;
    private ushort second;
    private ushort millisecond;

    public ushort Year
    {
        get { return this.year; }
        set { this.year = value; }
    }

    public ushort Month
    {
        get { return this.month; }
        set { this.month = value; }
    }

    public System.DayOfWeek DayOfWeek
    {
        get { return this.dayOfWeek; }
        set { this.dayOfWeek = value; }
    }

    public WeekOfMonth WeekOfMonth
    {
        get { return this.weekOfMonth; }
        set { this.weekOfMonth = value; }
    }

    public ushort Hour
    {
        get { return this.hour; }
        set { this.hour = value; }
    }

    public ushort Minute
    {
        get { return this.minute; }
        set { this.minute = value; }
    }

    public ushort Second
    {
        get { return this.second; }
        set { this.second = value; }
    }

    public ushort Millisecond
    {
        get { return this.millisecond; }
        set { this.millisecond = value; }
    }

    public System.DateTime TransitionDate
    {
        get { return this.GetDateForYear(this.year); }
    }

    internal static SystemTimeRule ReadFrom(System.IO.BinaryReader reader)
    {
        if (reader == null)
        {
            throw new System.ArgumentNullException("reader");
        }
        // At least 16 bytes must remain after the current position, one ushort for each of the
        // eight fields.
        if ((reader.BaseStream.Length - reader.BaseStream.Position) < 16L)
        {
            throw new System.ArgumentException("SYSTEMTIME should contain 16 bytes", "reader");
        }
        SystemTimeRule rule = new SystemTimeRule();
        // Fields are read in SYSTEMTIME order as little-endian ushorts; the weekday and week
        // values are cast without range checks.
        rule.year = reader.ReadUInt16();
        rule.month = reader.ReadUInt16();
        rule.dayOfWeek = (System.DayOfWeek)reader.ReadUInt16();
        rule.weekOfMonth = (WeekOfMonth)reader.ReadUInt16();
        rule.hour = reader.ReadUInt16();
        rule.minute = reader.ReadUInt16();
        rule.second = reader.ReadUInt16();
        rule.millisecond = reader.ReadUInt16();
        return rule;
    }

    internal RecurrenceRuleProperty ToRecurrenceRule()
    {
        string day = null;
        // A weekday outside Sunday to Saturday leaves day null, so BYDAY then carries only the
        // ordinal.
        switch (this.dayOfWeek)
        {
        case System.DayOfWeek.Sunday:
            day = "SU";
            break;
        case System.DayOfWeek.Monday:
            day = "MO";
            break;
        case System.DayOfWeek.Tuesday:
            day = "TU";
            break;
        case System.DayOfWeek.Wednesday:
            day = "WE";
            break;
        case System.DayOfWeek.Thursday:
            day = "TH";
            break;
        case System.DayOfWeek.Friday:
            day = "FR";
            break;
        case System.DayOfWeek.Saturday:
            day = "SA";
            break;
        }
        // The week number becomes the BYDAY ordinal, with week 5 meaning the last (-1). For
        // example, week 2 on a Sunday in March gives BYDAY=2SU;BYMONTH=3.
        string text = System.String.Format("FREQ=YEARLY;BYDAY={0}{1};BYMONTH={2}", (int)this.weekOfMonth == 5 ? -1 : (int)this.weekOfMonth, day, this.month);
        return new RecurrenceRuleProperty(new RecurrenceRule3(text));
    }

    internal System.DateTime GetDateForYear(int targetYear)
    {
        // Years below 1601, including 0, are clamped to 1601, and month 0 is treated as January.
        int year = targetYear < 1601 ? 1601 : targetYear;

        System.DateTime dateTime = new System.DateTime(year, this.month == 0 ? 1 : this.month, 1, this.hour, this.minute, this.second, this.millisecond);
        // This is the number of days from the first of the month to the first matching weekday,
        // wrapped into the range 0 to 6.
        int num = (int)this.dayOfWeek - (int)dateTime.DayOfWeek;
        if (num < 0)
        {
            num += 7;
        }
        // Each later week adds 7 days, so week 5 can run past the end of the month.
        num += 7 * ((int)this.weekOfMonth - 1);
        int num2 = System.DateTime.DaysInMonth(dateTime.Year, dateTime.Month);

        // When the offset reaches the month's length, one week is taken off, so week 5 lands on
        // the last such weekday. For Monday, week 5, February 2023: the first is a Wednesday, so
        // the offset is 5, plus 28 gives 33. Then (1+33-28)/28 rounds up to 1, leaving 26, which
        // is 27 February.
        num -= (int)System.Math.Ceiling((double)((1.0f + num - num2) / num2)) * 7;
        return dateTime.AddDays(num);
    }
}

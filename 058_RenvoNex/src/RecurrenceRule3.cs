// Written from its callers: the iCalendar recurrence rule value (RFC 5545 3.3.10, the text of an RRULE property):
// FREQ, INTERVAL, COUNT, UNTIL, WKST and the BYDAY / BYMONTH / BYMONTHDAY / BYSETPOS lists. RecurrenceRuleProperty and
// RecurrenceRule (RenvoNex.3.cs) hold one, the Outlook recurrence builders (RecurrenceRuleBase, RecurrenceBase, the
// recurrence patterns) fill one and RecurrenceRuleCodec / RecurrenceRule.getOutlookRecurrence read one back.
// RecurrenceRule2 is the same class (RenamedTypes.Mime.cs). An unset INTERVAL or COUNT reads as -1 (the callers test >= 0).
using System;
using System.Collections;
using System.Text;

internal class RecurrenceRule3
{
    private string frequency;
    private int interval = -1;
    private int count = -1;
    private DateValue until;
    private string weekStart;
    private WeekDayList byDay = new WeekDayList();
    private ArrayList byMonth = new ArrayList();
    private ArrayList byMonthDay = new ArrayList();
    private ArrayList bySetPosition = new ArrayList();

    public RecurrenceRule3()
    {
    }

    public RecurrenceRule3(string frequency, int interval)
    {
        this.frequency = frequency;
        this.interval = interval;
    }

    /// <summary>
    /// Reads the RRULE text, for example "FREQ=MONTHLY;INTERVAL=2;BYDAY=2MO;UNTIL=20241231T000000Z". Part names are
    /// matched without regard to case; parts this class does not keep are skipped.
    /// </summary>
    public RecurrenceRule3(string text)
    {
        foreach (string part in text.Split(';'))
        {
            int index = part.IndexOf('=');
            if (index <= 0)
                continue;
            string name = part.Substring(0, index).Trim().ToUpperInvariant();
            string value = part.Substring(index + 1).Trim();
            switch (name)
            {
                case "FREQ":
                    this.frequency = value.ToUpperInvariant();
                    break;
                case "INTERVAL":
                    this.interval = int.Parse(value);
                    break;
                case "COUNT":
                    this.count = int.Parse(value);
                    break;
                case "UNTIL":
                    // A DATE (yyyyMMdd) or a DATE-TIME (yyyyMMddTHHmmss[Z]).
                    this.until = value.IndexOf('T') >= 0 ? new DateTimeValue(value) : new DateValue(DateTimeValue.Parse(value));
                    break;
                case "WKST":
                    this.weekStart = value.ToUpperInvariant();
                    break;
                case "BYDAY":
                    this.byDay = new WeekDayList(value);
                    break;
                case "BYMONTH":
                    ReadNumbers(value, this.byMonth);
                    break;
                case "BYMONTHDAY":
                    ReadNumbers(value, this.byMonthDay);
                    break;
                case "BYSETPOS":
                    ReadNumbers(value, this.bySetPosition);
                    break;
            }
        }
    }

    public string Frequency
    {
        get { return this.frequency; }
        set { this.frequency = value; }
    }

    public int Interval
    {
        get { return this.interval; }
        set { this.interval = value; }
    }

    public int Count
    {
        get { return this.count; }
        set { this.count = value; }
    }

    /// <summary>
    /// The UNTIL bound: a DateValue for a date, a DateTimeValue for a date and time, or null.
    /// </summary>
    public DateValue Until
    {
        get { return this.until; }
        set { this.until = value; }
    }

    /// <summary>
    /// The two-letter day code of WKST ("MO", "SU", ...), or null.
    /// </summary>
    public string WeekStart
    {
        get { return this.weekStart; }
        set { this.weekStart = value; }
    }

    public WeekDayList ByDay
    {
        get { return this.byDay; }
    }

    public ArrayList ByMonth
    {
        get { return this.byMonth; }
    }

    public ArrayList ByMonthDay
    {
        get { return this.byMonthDay; }
    }

    public ArrayList BySetPosition
    {
        get { return this.bySetPosition; }
    }

    /// <summary>
    /// The RRULE text: FREQ first, then the parts that are set.
    /// </summary>
    public override string ToString()
    {
        StringBuilder builder = new StringBuilder();
        builder.Append("FREQ=").Append(this.frequency);
        if (this.until != null)
            builder.Append(";UNTIL=").Append(this.until.ToString());
        if (this.count >= 0)
            builder.Append(";COUNT=").Append(this.count);
        if (this.interval >= 0)
            builder.Append(";INTERVAL=").Append(this.interval);
        if (this.byDay.Count > 0)
            builder.Append(";BYDAY=").Append(this.byDay.ToString());
        AppendNumbers(builder, "BYMONTHDAY", this.byMonthDay);
        AppendNumbers(builder, "BYMONTH", this.byMonth);
        AppendNumbers(builder, "BYSETPOS", this.bySetPosition);
        if (!string.IsNullOrEmpty(this.weekStart))
            builder.Append(";WKST=").Append(this.weekStart);
        return builder.ToString();
    }

    private static void ReadNumbers(string value, ArrayList list)
    {
        list.Clear();
        foreach (string item in value.Split(','))
        {
            if (item.Trim().Length != 0)
                list.Add(int.Parse(item.Trim()));
        }
    }

    private static void AppendNumbers(StringBuilder builder, string name, ArrayList list)
    {
        if (list.Count == 0)
            return;
        builder.Append(';').Append(name).Append('=');
        for (int i = 0; i < list.Count; i++)
        {
            if (i != 0)
                builder.Append(',');
            builder.Append(list[i]);
        }
    }
}

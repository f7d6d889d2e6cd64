// Written from its callers: the iCalendar DURATION value (RFC 5545 3.3.6), "[+|-]P" then either "nW" or
// "[nD][T[nH][nM][nS]]" ("-PT15M" = 15 minutes before, "P1DT2H" = one day two hours): the alarm offset of a TRIGGER
// (TriggerProperty keeps one when the text is not a date-time) and the length of a DURATION. DurationValue is the same
// value under another rendering's name (RenamedTypes.Mime.cs).
using System;
using System.Text;

internal class TimeSpanValue
{
    private bool negative;
    private int weeks;
    private int days;
    private int hours;
    private int minutes;
    private int seconds;

    public TimeSpanValue(int days, int hours, int minutes, int seconds)
    {
        this.days = days;
        this.hours = hours;
        this.minutes = minutes;
        this.seconds = seconds;
    }

    /// <summary>
    /// Reads the DURATION text; text that does not follow it throws FormatException.
    /// </summary>
    public TimeSpanValue(string value)
    {
        string text = value.Trim().ToUpperInvariant();
        int i = 0;
        if (i < text.Length && (text[i] == '+' || text[i] == '-'))
        {
            this.negative = text[i] == '-';
            i++;
        }
        if (i >= text.Length || text[i] != 'P')
            throw new FormatException("Invalid duration: " + value);
        i++;
        bool time = false;
        bool any = false;
        while (i < text.Length)
        {
            if (text[i] == 'T')
            {
                time = true;
                i++;
                continue;
            }
            int start = i;
            while (i < text.Length && char.IsDigit(text[i]))
                i++;
            if (start == i || i >= text.Length)
                throw new FormatException("Invalid duration: " + value);
            int number = int.Parse(text.Substring(start, i - start));
            char unit = text[i++];
            if (unit == 'W' && !time)
                this.weeks = number;
            else if (unit == 'D' && !time)
                this.days = number;
            else if (unit == 'H' && time)
                this.hours = number;
            else if (unit == 'M' && time)
                this.minutes = number;
            else if (unit == 'S' && time)
                this.seconds = number;
            else
                throw new FormatException("Invalid duration: " + value);
            any = true;
        }
        if (!any)
            throw new FormatException("Invalid duration: " + value);
    }

    /// <summary>
    /// The signed length as a TimeSpan (a week is seven days).
    /// </summary>
    public TimeSpan ToTimeSpan()
    {
        TimeSpan span = new TimeSpan(this.weeks * 7 + this.days, this.hours, this.minutes, this.seconds);
        return this.negative ? span.Negate() : span;
    }

    public override string ToString()
    {
        StringBuilder builder = new StringBuilder();
        if (this.negative)
            builder.Append('-');
        builder.Append('P');
        if (this.weeks != 0)
        {
            builder.Append(this.weeks).Append('W');
            return builder.ToString();
        }
        if (this.days != 0)
            builder.Append(this.days).Append('D');
        if (this.hours != 0 || this.minutes != 0 || this.seconds != 0)
        {
            builder.Append('T');
            if (this.hours != 0)
                builder.Append(this.hours).Append('H');
            if (this.minutes != 0)
                builder.Append(this.minutes).Append('M');
            if (this.seconds != 0)
                builder.Append(this.seconds).Append('S');
        }
        else if (this.days == 0)
        {
            builder.Append("T0S");
        }
        return builder.ToString();
    }
}

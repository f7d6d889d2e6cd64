using System;
using System.Text;

/// <summary>
/// An internal class that provides simple date and time
/// support, in addition to support for Local/UTC times.
/// </summary>
internal class DateTimeValue : DateValue
{
    private const string m_Format_LocalTime = "yyyyMMdd\\THHmmss";
    private const string m_Format_UTCTime = "yyyyMMdd\\THHmmss\\Z";
    private const string m_Format_DateOnly = "yyyyMMdd";

    private ZonedDateTime2 _dateTime;

    public virtual bool IsUtc
    {
        get { return _dateTime.IsUtc; }
        set { _dateTime.IsUtc = value; }
    }

    public virtual TimeZoneDefinition2 TZ
    {
        get
        {
            return _dateTime.TZ;
        }
        set
        {
            _dateTime.TZ = value;
        }
    }

    /// <summary>
    /// Converts a string-based date/time value into
    /// a <see cref="System.DateTime"/> object.
    /// </summary>
    /// <param name="value">The string containing the date/time value</param>
    /// <returns>
    /// A <see cref="System.DateTime"/> object that represents
    /// the converted date/time value.
    /// </returns>
    public static new DateTime ConvertFrom(string value)
    {
        // A time part is read only when 'T' sits right after the eight date digits; otherwise the
        // whole text must be a bare date. A null value throws here.
        string format = m_Format_DateOnly;
        if (value.IndexOf('T') == 8)
        {
            format = m_Format_LocalTime;
            // A UTC mark is recognized only at index 15, just after the six time digits; a 'Z'
            // anywhere else fails the parse.
            if (value.IndexOf('Z') == 15)
            {
                // The 'Z' is matched as a literal, so the parsed Kind is not UTC, and text
                // matching no format throws FormatException.
                format = m_Format_UTCTime;
            }
        }

        // This parses the provided iCalendar-based date/time string.
        return DateTime.ParseExact(value, format, null);
    }

    public DateTimeValue()  : base()
    {
        // Starts from the local current time, not UTC.
        _dateTime = new ZonedDateTime2(System.DateTime.Now, TimeZoneDefinition2.Default());
    }

    public DateTimeValue(System.DateTime dt) : base(dt)
    {
        _dateTime = new ZonedDateTime2(dt, TimeZoneDefinition2.Default());
    }

    public DateTimeValue(System.DateTime dt, bool tzIDSet) : base(dt)
    {
        _dateTime = new ZonedDateTime2(dt, TimeZoneDefinition2.Default(), tzIDSet);
    }

    public DateTimeValue(string dateTime)
        : this(dateTime, (TimeZoneDefinition2)null)
    {
    }

    public DateTimeValue(System.DateTime dt, TimeZoneDefinition2 tz) : base(dt)
    {
        _dateTime = new ZonedDateTime2(dt, tz);
    }

    public DateTimeValue(string dateTime, TimeZoneDefinition2 tz) : base(ConvertFrom(dateTime))
    {
        try
        {
            _dateTime = new ZonedDateTime2(ConvertFrom(dateTime), tz);
        }
        catch (Exception)
        {
            throw;
        }
    }

    public DateTimeValue(bool isUniversalTime) : base()
    {
        _dateTime = new ZonedDateTime2(System.DateTime.Now, TimeZoneDefinition2.Default(), isUniversalTime);
    }

    public override string ToString()
    {
        // Joins the date and time with the same 'T' that ConvertFrom expects.
        var sb = new StringBuilder(base.ToDateString());
        sb.Append('T');
        sb.Append(_dateTime.ToString());
        return sb.ToString();
    }
}

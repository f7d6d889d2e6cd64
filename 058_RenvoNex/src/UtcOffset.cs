// Written from its callers: the iCalendar UTC-OFFSET value (RFC 5545 3.3.14), "+HHMM" or "+HHMMSS" ("-0500" = five
// hours behind UTC), of the TZOFFSETFROM / TZOFFSETTO properties. VTimeZone and OutlookTimeZone2 build it from a signed
// number of milliseconds; TimeZoneComponent2 reads that number back with ToLong.
using System;
using System.Globalization;
using System.Text;

internal class UtcOffset
{
    private readonly long milliseconds;

    public UtcOffset(long milliseconds)
    {
        this.milliseconds = milliseconds;
    }

    /// <summary>
    /// Reads the text form; anything else throws FormatException.
    /// </summary>
    public UtcOffset(string value)
    {
        string text = value == null ? string.Empty : value.Trim();
        if ((text.Length != 5 && text.Length != 7) || (text[0] != '+' && text[0] != '-'))
            throw new FormatException("Invalid UTC offset: " + value);
        for (int i = 1; i < text.Length; i++)
        {
            if (!char.IsDigit(text[i]))
                throw new FormatException("Invalid UTC offset: " + value);
        }
        long hours = long.Parse(text.Substring(1, 2), CultureInfo.InvariantCulture);
        long minutes = long.Parse(text.Substring(3, 2), CultureInfo.InvariantCulture);
        long seconds = text.Length == 7 ? long.Parse(text.Substring(5, 2), CultureInfo.InvariantCulture) : 0;
        long total = ((hours * 60 + minutes) * 60 + seconds) * 1000;
        this.milliseconds = text[0] == '-' ? -total : total;
    }

    /// <summary>
    /// The offset in milliseconds, negative west of UTC.
    /// </summary>
    public long ToLong()
    {
        return this.milliseconds;
    }

    public override string ToString()
    {
        long total = Math.Abs(this.milliseconds) / 1000;
        StringBuilder builder = new StringBuilder();
        builder.Append(this.milliseconds < 0 ? '-' : '+');
        builder.Append((total / 3600).ToString("00", CultureInfo.InvariantCulture));
        builder.Append((total / 60 % 60).ToString("00", CultureInfo.InvariantCulture));
        if (total % 60 != 0)
            builder.Append((total % 60).ToString("00", CultureInfo.InvariantCulture));
        return builder.ToString();
    }
}

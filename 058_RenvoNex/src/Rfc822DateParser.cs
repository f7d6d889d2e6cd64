/*
 * Converts date-time text into a UTC DateTime, using either an RFC 822 style form with an English
 * month abbreviation and a time zone, or a purely numeric day-month-year form without a zone.
 * ParseRfc822Date tries the named-month pattern first. If that pattern does not match and
 * Startup.initialized is false, it falls back to TryParseRfc822Date. Month names are resolved
 * through the monthNames table, which the static constructor fills. Zone names and numeric offsets
 * are resolved by ParseTimeZoneOffset and then subtracted from the local time to give UTC.
 */
using System;

internal static class Rfc822DateParser
{
    /// <summary>
    /// Holds the three-letter English month abbreviations in calendar order, so a name's index plus
    /// one is its month number.
    /// </summary>
    private static readonly string[] monthNames;

    /// <summary>
    /// Reads the numeric form "day month year hh:mm[:ss]" and treats the result as UTC, because
    /// this form carries no zone.
    /// </summary>
    public static bool TryParseRfc822Date(string text, out DateTime result)
    {
        // The pattern is anchored only at the start, so trailing text is ignored; for example, "10
        // 6 03 04:00 extra" gives 2003-06-10 04:00 UTC.
        System.Text.RegularExpressions.Match match = System.Text.RegularExpressions.Regex.Match(text, "(?<rfc822>^(?<day>\\d\\d?) +(?<month>\\d\\d?) +(?<year>\\d\\d(\\d\\d)?) +(?<hour>\\d\\d):(?<min>\\d\\d)(:(?<sec>\\d\\d))?)");
        if (!match.Success)
        {
            result = DateTime.MinValue;
            return false;
        }
        try
        {
            var year = int.Parse(match.Groups["year"].Value);
            // Two-digit years pivot at 50: "03" becomes 2003 and "99" becomes 1999, while
            // four-digit years from 1000 up stay as written.
            if (year < 1000)
            {
                if (year < 50)
                {
                    year += 2000;
                }
                else
                {
                    year += 1900;
                }
            }
            var month = 1;
            if (match.Groups["month"].Success)
            {
                month = int.Parse(match.Groups["month"].Value);
            }
            var day = 1;
            if (match.Groups["day"].Success)
            {
                day = int.Parse(match.Groups["day"].Value);
            }
            var hour = 0;
            if (match.Groups["hour"].Success)
            {
                hour = int.Parse(match.Groups["hour"].Value);
            }
            var minute = 0;
            if (match.Groups["min"].Success)
            {
                minute = int.Parse(match.Groups["min"].Value);
            }
            var second = 0;
            if (match.Groups["sec"].Success)
            {
                second = int.Parse(match.Groups["sec"].Value);
            }
            var millisecond = 0;
            if (match.Groups["ms"].Success)
            {
                millisecond = (int)System.Math.Round(1000.0 * double.Parse(match.Groups["ms"].Value));
            }
            // Out-of-range fields, such as day 31 with month 2 or hour 25, make this constructor
            // throw; the catch below turns that into false with MinValue.
            DateTime date = new DateTime(year, month, day, hour, minute, second, millisecond, DateTimeKind.Utc);
            result = date;
            return true;
        }
        catch (Exception)
        {
            result = DateTime.MinValue;
            return false;
        }
    }

    /// <summary>
    /// Accepts an optional weekday, a named month and a required zone, and returns UTC; it throws
    /// FormatException on empty or unparseable text.
    /// </summary>
    public static DateTime ParseRfc822Date(string text)
    {
        if (string.IsNullOrEmpty(text))
        {
            throw new FormatException("Inalid date");
        }
        // Day, month and year may be separated by spaces or by one optional hyphen, so "10-Jun-03"
        // and "10Jun03" also match.
        System.Text.RegularExpressions.Regex r = new System.Text.RegularExpressions.Regex("(?<rfc822>^((Mon|Tue|Wed|Thu|Fri|Sat|Sun), *)?(?<day>\\d\\d?)(( +)|(-?))(?<month>Jan|Feb|Mar|Apr|May|Jun|Jul|Aug|Sep|Oct|Nov|Dec)(( +)|(-?))(?<year>\\d\\d(\\d\\d)?) +(?<hour>\\d\\d):(?<min>\\d\\d)(:(?<sec>\\d\\d))? +(?<ofs>([+\\-]?\\d\\d\\d\\d)|UT|GMT|EST|EDT|CST|CDT|MST|MDT|PST|PDT|JST))");
        System.Text.RegularExpressions.Match m = r.Match(text);
        if (!m.Success)
        {
            DateTime fallback;
            // The numeric fallback applies only while Startup.initialized is false; once it is
            // true, any text that does not match the named-month pattern throws.
            if (Startup.initialized || !TryParseRfc822Date(text, out fallback))
            {
                throw new FormatException("Inalid date.");
            }
            return fallback;
        }
        try
        {
            var year = int.Parse(m.Groups["year"].Value);
            if (year < 1000)
            {
                if (year < 50)
                {
                    year += 2000;
                }
                else
                {
                    year += 1900;
                }
            }
            var month = ParseMonth(m.Groups["month"].Value);
            var day = 1;
            if (m.Groups["day"].Success)
            {
                day = int.Parse(m.Groups["day"].Value);
            }
            var hour = 0;
            if (m.Groups["hour"].Success)
            {
                hour = int.Parse(m.Groups["hour"].Value);
            }
            var minute = 0;
            if (m.Groups["min"].Success)
            {
                minute = int.Parse(m.Groups["min"].Value);
            }
            var second = 0;
            if (m.Groups["sec"].Success)
            {
                second = int.Parse(m.Groups["sec"].Value);
            }
            else
            {
                second = 0;
            }
            var millisecond = 0;
            if (m.Groups["ms"].Success)
            {
                millisecond = (int)System.Math.Round(1000.0 * double.Parse(m.Groups["ms"].Value));
            }
            TimeSpan gmtOffset = TimeSpan.Zero;
            if (m.Groups["ofs"].Success)
            {
                gmtOffset = ParseTimeZoneOffset(m.Groups["ofs"].Value);
            }
            // Subtracting the offset turns local time into UTC: "04:00:00 -0500" gives 04:00 minus
            // (-5h) = 09:00 UTC.
            DateTime date = new DateTime(year, month, day, hour, minute, second, millisecond, DateTimeKind.Utc) - gmtOffset;
            return date;
        }
        catch (Exception e)
        {
            // Errors from the DateTime constructor or from number parsing surface as
            // FormatException, with the cause kept as the inner exception.
            throw new FormatException("Inalid date.", e);
        }
    }

    /// <summary>
    /// The comparison is case-sensitive and ordinal; the regex already restricts input to the exact
    /// names in the table.
    /// </summary>
    private static int ParseMonth(string monthName)
    {
        for (int i = 0; i < monthNames.Length; i++)
        {
            if (monthName == monthNames[i])
            {
                return i + 1;
            }
        }
        throw new FormatException("Invalid month name");
    }

    /// <summary>
    /// Named zones map to whole hours east of UTC, and numeric zones are read as hours and minutes.
    /// </summary>
    private static TimeSpan ParseTimeZoneOffset(string zone)
    {
        if (zone == System.String.Empty)
        {
            return TimeSpan.Zero;
        }
        int hours = 0;
        switch (zone)
        {
            case "UT":
                hours = 0;
                break;
            case "Z":
                hours = 0;
                break;
            case "GMT":
                hours = 0;
                break;
            case "EDT":
                hours = -4;
                break;
            case "EST":
                hours = -5;
                break;
            case "CDT":
                hours = -5;
                break;
            case "CST":
                hours = -6;
                break;
            case "MDT":
                hours = -6;
                break;
            case "MST":
                hours = -7;
                break;
            case "PDT":
                hours = -7;
                break;
            case "PST":
                hours = -8;
                break;
            case "JST":
                hours = 9;
                break;
            default:
                // Inserting a colon before the last two digits turns "-0500" into "-05:00", which
                // TimeSpan.Parse reads as minus five hours; an unsigned "0930" becomes "09:30".
                if (zone[0] != '+')
                {
                    return TimeSpan.Parse(zone.Insert(zone.Length - 2, ":"));
                }
                else
                {
                    // The leading plus is dropped by rebuilding the value as "hh:mm", so "+0530"
                    // becomes "05:30".
                    string tmpStr = zone.Substring(1, 2) + ":" + zone.Substring(3, 2);
                    return TimeSpan.Parse(tmpStr);
                }
        }
        return TimeSpan.FromHours(hours);
    }

    /// <summary>
    /// Fills monthNames before any member of the class runs, so ParseMonth always sees all twelve
    /// entries.
    /// </summary>
    static Rfc822DateParser()
    {
        monthNames = new string[] {
    "Jan",
    "Feb",
    "Mar",
    "Apr",
    "May",
    "Jun",
    "Jul",
    "Aug",
    "Sep",
    "Oct",
    "Nov",
    "Dec"
};
    }
}

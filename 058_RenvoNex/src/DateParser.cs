/*
 * Converts RFC 822-style date strings into UTC DateTime values. ParseDate is the main entry point:
 * it matches the textual form that has a month name and a zone or numeric offset, builds the
 * wall-clock time, then shifts it to UTC using the offset from GetTimeFromRFC822.
 * GetMonthFromRFC822 maps the month name to its number. When that pattern fails and
 * Bootstrap.IsReady is false, ParseDate falls back to TryParseRfc822, which accepts an all-numeric
 * day, month, year and time with no zone and takes the time as UTC. ParseDate signals failure with
 * FormatException, while TryParseRfc822 returns false and DateTime.MinValue.
 */
using System;
using System.Text.RegularExpressions;

internal static class DateParser
{
    /// <summary>
    /// The method parses the string to the date-time value.
    /// </summary>
    /// <param name="strDateTime">The string to parse the date-time value.</param>
    /// <param name="dt">Returns the date-time value.</param>
    /// <returns>Return true if parse the date-time value successfully.</returns>
    public static bool TryParseRfc822(String strDateTime, out DateTime dt)
    {
        bool isRFC = false;

        // The pattern is anchored only at the start, so trailing text after the time is ignored.
        // Day and month are one or two digits in day-month-year order, the year is two or four
        // digits, and seconds are optional; for example "5 3 2021 14:07" matches as 5 March 2021.
        Match match = Regex.Match(strDateTime, @"(?<rfc822>^(?<day>\d\d?) +(?<month>\d\d?) +(?<year>\d\d(\d\d)?) +(?<hour>\d\d):(?<min>\d\d)(:(?<sec>\d\d))?)");
        if (match.Success)
        {
            try
            {
                int year = int.Parse(match.Groups["year"].Value);
                // Two-digit years are widened: 0-49 become 2000-2049 and 50-99 become 1950-1999,
                // so "99" gives 1999 and "07" gives 2007. Four-digit years of 1000 or more pass
                // through unchanged.
                if (year < 50)
                {
                    year += 2000;
                }
                else if (year < 1000)
                {
                    year += 1900;
                }
                int month;
                if (match.Groups["month"].Success)
                {
                    month = int.Parse(match.Groups["month"].Value);
                }
                else
                {
                    month = 1;
                }
                int day;
                if (match.Groups["day"].Success)
                {
                    day = int.Parse(match.Groups["day"].Value);
                }
                else
                {
                    day = 1;
                }
                int hour;
                if (match.Groups["hour"].Success)
                {
                    hour = int.Parse(match.Groups["hour"].Value);
                }
                else
                {
                    hour = 0;
                }
                int min;
                if (match.Groups["min"].Success)
                {
                    min = int.Parse(match.Groups["min"].Value);
                }
                else
                {
                    min = 0;
                }
                int sec;
                if (match.Groups["sec"].Success)
                {
                    sec = int.Parse(match.Groups["sec"].Value);
                }
                else
                {
                    sec = 0;
                }
                int ms;
                if (match.Groups["ms"].Success)
                {
                    ms = (int)Math.Round(double.Parse(match.Groups["ms"].Value) * 1000);
                }
                else
                {
                    ms = 0;
                }
                // The DateTime constructor throws for out-of-range parts such as month 13 or 31
                // April, and the catch below turns that into a false result. No zone is read, so
                // the parsed time is taken as UTC without any shift.
                dt = new DateTime(year, month, day, hour, min, sec, ms, DateTimeKind.Utc);
                isRFC = true;
            }
            catch (Exception)
            {
                dt = DateTime.MinValue;
                isRFC = false;
            }
        }
        else
        {
            dt = DateTime.MinValue;
            return false;
        }
        return isRFC;
    }

    /// <summary>
    /// The method parses the string to the date-time value.
    /// </summary>
    /// <param name="s">The string to parse the date-time value.</param>
    /// <returns>Returns the date-time value.</returns>
    public static DateTime ParseDate(String s)
    {
        // Null and empty input are rejected before any matching is attempted.
        if (String.IsNullOrEmpty(s))
        {
            throw new FormatException("Inalid date");
        }
        // The pattern accepts an optional weekday and comma, then a day and a month abbreviation
        // joined by spaces or an optional hyphen, so "1 Jan 2020", "01-Jan-2020" and "1Jan2020"
        // all match. Then come the year, hour:min with optional seconds, and a zone that is either
        // a four-digit offset, with or without a sign, or one of the listed names. Month and zone
        // names are case-sensitive.
        Regex regex = new Regex(@"(?<rfc822>^((Mon|Tue|Wed|Thu|Fri|Sat|Sun), *)?(?<day>\d\d?)(( +)|(-?))(?<month>Jan|Feb|Mar|Apr|May|Jun|Jul|Aug|Sep|Oct|Nov|Dec)(( +)|(-?))(?<year>\d\d(\d\d)?) +(?<hour>\d\d):(?<min>\d\d)(:(?<sec>\d\d))? +(?<ofs>([+\-]?\d\d\d\d)|UT|GMT|EST|EDT|CST|CDT|MST|MDT|PST|PDT|JST))");
        Match match = regex.Match(s);
        if (match.Success)
        {
            try
            {
                int year = int.Parse(match.Groups["year"].Value);
                // Years are widened in the same way as in TryParseRfc822: below 50 add 2000, below
                // 1000 add 1900.
                if (year < 50)
                {
                    year += 2000;
                }
                else if (year < 1000)
                {
                    year += 1900;
                }
                int month;
                if (match.Groups["month"].Success)
                {
                    month = GetMonthFromRFC822(match.Groups["month"].Value);
                }
                else
                {
                    month = 1;
                }
                int day;
                if (match.Groups["day"].Success)
                {
                    day = int.Parse(match.Groups["day"].Value);
                }
                else
                {
                    day = 1;
                }
                int hour;
                if (match.Groups["hour"].Success)
                {
                    hour = int.Parse(match.Groups["hour"].Value);
                }
                else
                {
                    hour = 0;
                }
                int min;
                if (match.Groups["min"].Success)
                {
                    min = int.Parse(match.Groups["min"].Value);
                }
                else
                {
                    min = 0;
                }
                int sec;
                if (match.Groups["sec"].Success)
                {
                    sec = int.Parse(match.Groups["sec"].Value);
                }
                else
                {
                    sec = 0;
                }
                int ms;
                if (match.Groups["ms"].Success)
                {
                    ms = (int)Math.Round(double.Parse(match.Groups["ms"].Value) * 1000);
                }
                else
                {
                    ms = 0;
                }
                TimeSpan ofs;
                ofs = GetTimeFromRFC822(match.Groups["ofs"].Value);
                // Subtracting the offset turns local time into UTC. For example, "10:00 EST" has
                // an offset of -5 hours, so the result is 15:00 UTC, while "10:00 +0900" gives
                // 01:00 UTC.
                return new DateTime(year, month, day, hour, min, sec, ms, DateTimeKind.Utc) - ofs;
            }
            catch (Exception e)
            {
                // Any failure, including an invalid calendar date or an offset that cannot be
                // parsed, is rethrown as FormatException with the original exception as the inner
                // one.
                throw new FormatException("Inalid date.", e);
            }
        }
        DateTime res;
        // The numeric fallback runs only while Bootstrap.IsReady is false. Otherwise, any string
        // the first pattern rejects fails here.
        if (!Bootstrap.IsReady && TryParseRfc822(s, out res))
        {
            return res;
        }
        throw new FormatException("Inalid date.");
    }

    /// <summary>
    /// The order of this array matters, because index plus one is the month number.
    /// </summary>
    static private readonly String[] months = new String[] { "Jan", "Feb", "Mar", "Apr", "May", "Jun", "Jul", "Aug", "Sep", "Oct", "Nov", "Dec" };

    /// <summary>
    /// The method gets the month number from its abbreviated name.
    /// </summary>
    /// <param name="name">The abbreviated month name.</param>
    /// <returns>Returns the month number.</returns>
    static private int GetMonthFromRFC822(String name)
    {
        // The comparison is exact and case-sensitive, so "Mar" gives 3 but "MAR" throws
        // FormatException.
        for (int i = 0; i < months.Length; i++)
        {
            if (name == months[i])
                return i + 1;
        }//for
        throw new FormatException("Invalid month name");
    }

    /// <summary>
    /// The method gets the time-zone offset of the date-time.
    /// </summary>
    /// <param name="ofs">The offset or zone name.</param>
    /// <returns>Returns the offset from UTC.</returns>
    private static TimeSpan GetTimeFromRFC822(String ofs)
    {
        int hours;
        // An empty zone string means no offset, so the time is left as given.
        if (ofs == string.Empty)
            return TimeSpan.Zero;
        else
        {
            // Named zones map to whole-hour offsets, with each daylight name one hour ahead of its
            // standard counterpart.
            switch (ofs)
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
                    // For an offset with a leading '-' or with no sign, a colon is inserted before
                    // the last two digits. So "-0530" becomes "-05:30", minus five and a half
                    // hours, and "0530" becomes plus five and a half hours.
                    if (ofs[0] != '+')
                        return TimeSpan.Parse(ofs.Insert(ofs.Length - 2, ":"));
                    // With a leading '+', the sign is dropped and characters 1-2 and 3-4 become
                    // hours and minutes, so "+0900" becomes "09:00".
                    string sHour = ofs.Substring(1, 2);
                    string sMin = ofs.Substring(3, 2);
                    string timeStr = sHour + ":" + sMin;
                    return TimeSpan.Parse(timeStr);
            }//switch
        }//if-else
        // Only the named zones reach this line, since each numeric offset returns directly from
        // the default branch.
        return TimeSpan.FromHours(hours);
    }//method
}

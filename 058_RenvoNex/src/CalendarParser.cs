/*
 * Extracts iCalendar properties from text and converts their values to DateTime. UnfoldLines joins
 * folded lines, and GetEventProperty and GetLineValue then cut single lines out of that text.
 * GetDtStartValue and GetDtEndValue take the part after the colon, which ParseDateTime can read as
 * a basic-format stamp.
 */
using System;
using System.Globalization;
internal class CalendarParser
{
    /// <summary>
    /// Removes fold markers only, keeping spaces inside values; result
    /// uses bare "\n" endings.
    /// </summary>
    internal static string UnfoldLines(string text) => text.Replace("\r\n ", "").Replace("\n ", "")
        .Replace("\r\n", "\n");
    /// <summary>
    /// Meant for text that has only bare "\n" endings, such as UnfoldLines output.
    /// </summary>
    internal static string ToWindowsLineEndings(string text) => text.Replace("\n", "\r\n");
    /// <summary>
    /// Compares each entry's text before "=" with the name, ignoring case, and returns the next
    /// "="-separated piece; for example, "tzid" in ["TZID=UTC"] gives "UTC", and null is returned
    /// when nothing matches.
    /// </summary>
    internal static string GetParameterValue(string[] parameters, string name)
    {
        string[] parts = default;
        for (int i = 0; i < parameters.Length; i++)
            if (string.Compare((parts = parameters[i].Split('='))[0], name, true) == 0) return parts[1];
        return null;
    }
    internal static DateTime ParseDateTime(string value)
    {
        string digits;
        bool isUtc = value.EndsWith("Z");
        value = value.Replace("Z", "");
        // A date-only value such as "20240315" gains "T000000", so it parses as midnight.
        if (value.IndexOf("T") == -1)
            value = string.Format("{0}{1}", value, "T000000");
        digits = value.Replace("T", "");
        try
        {
            // Rebuilds "20240315T093000" as "03-15-2024 09:30:00" and parses it invariantly
            // (month-day-year); a trailing "Z" marks the result as UTC.
            return DateTime.Parse(string.Format("{0}{1}{2}{3}{4}", digits.Substring(4, 4).Insert(2, "-"), "-",
                                                digits.Substring(0, 4), " ",
                                                digits.Substring(8, 6).Insert(4, ":").Insert(2, ":")), CultureInfo.InvariantCulture,
                                                isUtc ? DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal : DateTimeStyles.None);
        }
        catch (FormatException)
        {
            // The message shows the value after the "Z" is stripped and any "T000000" is added.
            throw new Exception(string.Format("The string of date does not correspond to iCalendar standard: '{0}'.", value));
        }
    }
    internal static string GetDtStartValue(string text)
    {
        string[] result = CalendarParser.GetEventProperty(text, "DTSTART").Split(':');
        // Only a line with exactly one colon yields a value: "DTSTART;TZID=UTC:20240315T093000"
        // gives the stamp, and a missing property gives an empty string.
        if (result.Length == 2)
            return result[1];
        else
            return string.Empty;
    }
    internal static string GetDtEndValue(string text)
    {
        string[] v = CalendarParser.GetEventProperty(text, "DTEND").Split(':');
        if (v.Length == 2)
            return v[1];
        else
            return string.Empty;
    }
    internal static string GetLineValue(string text, string name)
    {
        int index = text.IndexOf(name);
        int length;
        if (index == -1) { return string.Empty; }
        // The first case-sensitive match anywhere in the text wins. The result stops before the
        // next "\n"; with no newline, -1 - 1 = -2 selects the rest of the text.
        length = text.IndexOf("\n", index) - 1;
        if (length < 0)
            length = text.Length - 1;
        return text.Substring(index, length - index + 1);
    }
    internal static string GetEventProperty(string text, string name)
    {
        int index = text.IndexOf("BEGIN:VEVENT");
        int EndIndex;
        // With a VEVENT present, the search starts at its BEGIN line, which skips matches that
        // come earlier in the calendar.
        if (index == -1) { return GetLineValue(text, name); }
        index = text.IndexOf(name, index);
        if (index == -1) { return string.Empty; }
        EndIndex = text.IndexOf("\n", index) - 1;
        if (EndIndex < 0)
            EndIndex = text.Length - 1;
        return text.Substring(index, EndIndex - index + 1);
    }
}

/*
 * Implements the AM/PM part of a date format. Parse looks for the designator at a position in the
 * format string, and ApplyFormat turns a serial date value into the culture's AM or PM designator,
 * depending on the hour. The static constructor fixes the designator length once, before any Parse
 * call uses it. ReplaceAmPm is a helper that runs the hour, minute and digit-placeholder parsers
 * in sequence. If they find something and the current culture's short time pattern uses AM/PM, it
 * rewrites tt as AM/PM.
 */
using MellaRio.Core.FormatParser;
using MellaRio.Core.FormatParser.FormatTokens;
using MellaRio.Core.Spreadsheet.Collections;
using System;
using System.Globalization;

internal class AmPmToken2 : FormatPart
{
    private const string TimeDesignator = "tt";

    private const string AmPmDesignator = "AM/PM";

    private const int HoursInHalfDay = 12;

    private const string AmDesignator = "AM";

    private const string PmDesignator = "PM";

    private static readonly int DesignatorLength;

    public AmPmToken2()
    {
    }

    public override int Parse(string format, int index)
    {
        if (format == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 15));
        }
        int length = format.Length;
        if (length == 0)
        {
            throw new ArgumentException(RecordTableEnumerator.b("", 15), RecordTableEnumerator.b("", 15));
        }
        // The index must point at an existing character, so it must lie between 0 and length - 1.
        if (index < 0 || index > length - 1)
        {
            throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 15), RecordTableEnumerator.b("", 15));
        }
        // Compares DesignatorLength characters at index, ignoring case under the current culture.
        // On a match it stores the designator as Text and returns the position just past it.
        // Otherwise it returns index unchanged.
        if (string.Compare(format, index, RecordTableEnumerator.b("", 15), 0, AmPmToken2.DesignatorLength, StringComparison.CurrentCultureIgnoreCase) == 0)
        {
            Text = RecordTableEnumerator.b("", 15);
            index += AmPmToken2.DesignatorLength;
        }
        return index;
    }

    public override string ApplyFormat(ref double value, bool showHiddenSymbols, CultureInfo culture, NumberFormat2 section)
    {
        DateTime dateTime;
        // Clamps values outside the range FromOADate accepts to DateTime.MaxValue or MinValue,
        // since FromOADate would throw for them.
        if (value > 2.95846599999999E+06)
        {
            dateTime = DateTime.MaxValue;
        }
        else if (value < -657435.0)
        {
            dateTime = DateTime.MinValue;
        }
        else
        {
            dateTime = DateTime.FromOADate(value);
        }
        int hour = dateTime.Hour;
        // Hours 12 to 23 give PM and hours 0 to 11 give AM. For example, 0.75 (18:00) gives PM and
        // 0.25 (06:00) gives AM.
        if (hour >= HoursInHalfDay)
        {
            return culture.DateTimeFormat.PMDesignator;
        }
        return culture.DateTimeFormat.AMDesignator;
    }

    public override string ApplyFormat(string value, bool showHiddenSymbols)
    {
        throw new NotSupportedException();
    }

    internal static string ReplaceAmPm(string format)
    {
        if (format == null)
        {
            throw new ArgumentNullException(format);
        }
        CultureInfo currentCulture = System.Threading.Thread.CurrentThread.CurrentCulture;
        // Each parser starts where the previous one stopped. If all three return position 0, the
        // format is returned as it is.
        int num = new HourFormatter().Parse(format, 0);
        int num2 = new MinuteToken().Parse(format, num);
        int num3 = new DigitPlaceholderPart().Parse(format, num2);
        bool flag = num != 0 || num2 != 0 || num3 != 0;
        if (!flag)
        {
            return format;
        }
        if (!format.Contains("tt"))
        {
            return format;
        }
        // The rewrite happens only when the short time pattern literally contains AM/PM; other
        // cultures keep tt.
        if (!currentCulture.DateTimeFormat.ShortTimePattern.Contains(AmPmToken2.AmPmDesignator))
        {
            return format;
        }
        return format.Replace("tt", "AM/PM");
    }

    internal override TokenType TokenType
    {
        get
        {
            return TokenType.AmPm;
        }
    }

    static AmPmToken2()
    {
        // DesignatorLength is taken from the length of the string that RecordTableEnumerator.b
        // returns.
        AmPmToken2.DesignatorLength = RecordTableEnumerator.b("㐂垄缆䌈䌊ﷰﷲﹴ", 0).Length;
    }
}

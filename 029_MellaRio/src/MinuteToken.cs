/*
 * Renders the minutes of a date format. Parse matches the token with a regular expression that the
 * static constructor compiles once. ApplyFormat extracts the minute from a serial date value and
 * pads it to two digits when the token text is longer than one character. OnTokenChanged
 * lowercases the text after each change.
 */
using MellaRio.Core.FormatParser.FormatTokens;
using MellaRio.Core.Spreadsheet.Collections;
using System;
using System.Globalization;
using System.Text.RegularExpressions;

internal class MinuteToken : FormatPart
{

    private const string MinuteFormat = "00";
    private static readonly Regex MinuteRegex;
    public MinuteToken()
    {
    }

    public override int Parse(string format, int index)
    {
        return Match(MinuteRegex, format, index);
    }

    public override string ApplyFormat(ref double value, bool showHiddenSymbols, CultureInfo culture, NumberFormat2 section)
    {
        DateTime dateTime;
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
        // Adds half a second before reading the minute, which rounds to the nearest second:
        // 10:29:59.6 shows minute 30. The guard skips values within half a second of MaxValue,
        // where AddMilliseconds would throw.
        if (dateTime <= DateTime.MaxValue.AddMilliseconds(-500.0))
        {
            dateTime = dateTime.AddMilliseconds(500.0);
        }
        int minute = dateTime.Minute;
        // A five-minute value shows as 05 for mm and as 5 for m.
        if (Text.Length > 1)
        {
            return minute.ToString("00");
        }
        return minute.ToString();
    }

    public override string ApplyFormat(string value, bool showHiddenSymbols)
    {
        return string.Empty;
    }

    internal override TokenType TokenType
    {
        get
        {
            return TokenType.Minute;
        }
    }

    protected override void OnTokenChanged()
    {
        base.OnTokenChanged();
        Text = Text.ToLower();
    }

    static MinuteToken()
    {
        string text = RecordTableEnumerator.b("\u2ead텺發䄾ᰀᬂ➄㜆", 6);
        RegexOptions options = RegexOptions.Compiled;
        MinuteRegex = new Regex(text, options);
    }
}

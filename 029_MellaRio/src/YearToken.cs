/*
 * Renders the year of a date format. Parse matches the token with a regular expression that the
 * static constructor compiles once. ApplyFormat takes the year of a serial date value and writes
 * it in full when the token text is longer than two characters; otherwise it writes only the last
 * two digits.
 */
using MellaRio.Core.FormatParser.FormatTokens;
using MellaRio.Core.Spreadsheet.Collections;
using System;
using System.Globalization;
using System.Text.RegularExpressions;

internal class YearToken : FormatPart
{

    private const string ShortYearFormat = "00";

    private static readonly Regex YearRegex;

    public YearToken()
    {
    }

    static YearToken()
    {
        string text = RecordTableEnumerator.b("\u2ead텺發䄾ᰀᬂ➄㜆", 11);
        RegexOptions options = RegexOptions.Compiled;
        YearToken.YearRegex = new Regex(text, options);
    }

    public override int Parse(string format, int index)
    {
        return Match(YearToken.YearRegex, format, index);
    }

    public override string ApplyFormat(ref double value, bool showHiddenSymbols, CultureInfo culture, NumberFormat2 section)
    {
        DateTime dateTime;
        // Out-of-range serial values are clamped so that FromOADate does not throw.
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
        int year = dateTime.Year;
        if (Text.Length > 2)
        {
            return year.ToString();
        }
        // year % 100 keeps the last two digits, so a year ending in 05 gives 5 before the format
        // string is applied.
        int shortYear = year % 100;
        return shortYear.ToString(RecordTableEnumerator.b("", 0));
    }

    public override string ApplyFormat(string value, bool showHiddenSymbols)
    {
        // Text values carry no year, so the result is empty.
        return string.Empty;
    }

    internal override TokenType TokenType
    {
        get
        {
            return TokenType.Year;
        }
    }
}

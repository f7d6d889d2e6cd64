/*
 * Renders the fraction-of-a-second part of a date format. ApplyFormat takes the milliseconds of a
 * serial date value. It compares the length of the token text with MillisecondDigits, which the
 * static constructor fills once, to decide between writing all digits or rounding to fewer.
 */
using MellaRio.Core.FormatParser.FormatTokens;
using MellaRio.Core.Spreadsheet.Collections;
using System;
using System.Globalization;

internal class MilliSecondToken : FormatPart
{
    private const string MillisecondFormat = "000";
    private const string DecimalSeparator = ".";
    private static readonly int MillisecondDigits;
    public MilliSecondToken()
    {
    }

    // Not read from the format text: NumberFormat2 joins the decimal point and the zeros after the seconds into this
    // token (SetToken), so at any position it takes nothing.
    public override int Parse(string format, int index)
    {
        return index;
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
        int millisecond = dateTime.Millisecond;
        int length = Text.Length;
        string format = string.Empty;
        string suffix = string.Empty;
        // A token at least MillisecondDigits long writes the full milliseconds and appends any
        // further characters of Text as a literal suffix.
        if (length >= MilliSecondToken.MillisecondDigits)
        {
            format = RecordTableEnumerator.b("", 11);
            suffix = Text.Substring(MilliSecondToken.MillisecondDigits);
        }
        else
        {
            // A shorter token drops digits: digits is how many to drop. For example, with digits
            // at 1, 456 ms becomes 45.6, which RoundHalfUp turns into 46. The characters of Text
            // after its first one become the number format.
            int digits = MilliSecondToken.MillisecondDigits - length;
            millisecond = (int)NumberFormat2.RoundHalfUp(millisecond / Math.Pow(10.0, digits));
            format = Text.Substring(1, length - 1);
        }
        return RecordTableEnumerator.b("", 11) + millisecond.ToString(format) + suffix;
    }

    public override string ApplyFormat(string value, bool showHiddenSymbols)
    {
        // Text values have no time part, so this token adds nothing to them.
        return string.Empty;
    }

    internal override TokenType TokenType
    {
        get
        {
            return TokenType.MilliSecond;
        }
    }

    static MilliSecondToken()
    {
        MilliSecondToken.MillisecondDigits = RecordTableEnumerator.b("㐂垄缆䌈䌊ﷰﷲﹴ", 7).Length;
    }
}

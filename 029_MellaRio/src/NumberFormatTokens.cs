// Written from its callers: the number-format tokens FormatParser3 lists and NumberFormat2 handles by
// type that no file holds. Which token each name is follows from the parser list (the FormatPart tokens stand in TokenType
// order: hour 7, Hour24 8, Minute 9, MinuteTotal 10, then 11 and 12; digits '0' 18, then 19 and 20, percent 21, decimal
// point 22, then 23) and from NumberFormat2's use: DatePart is the quoted-string token (the one TokenType no other parser
// token has), DigitPlaceholderPart the seconds (SetRound, TokenType.Second), ZeroPlaceholderPart the elapsed seconds "[ss]"
// (twin MinuteFormatter), PlaceholderToken the digit '#' (SetAfterDecimalPoint), SectionPart the digit '?', DayPart the
// thousands separator ',' that scales by 1000 after the last digit (SetEnabled/Apply). The hour token is HourFormatter.
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using MellaRio.Core.FormatParser.FormatTokens;

/// <summary>
/// Quoted text ("...") inside a number format.
/// </summary>
internal class DatePart : FormatPart
{
    private const char Quote = '"';

    public DatePart()
    {
    }

    public override int Parse(string format, int start)
    {
        if (format == null) throw new ArgumentNullException();

        int length = format.Length;
        if (length == 0) throw new ArgumentException();

        if (start < 0 || length - 1 < start) throw new ArgumentOutOfRangeException();
        if (format[start] != Quote)
            return start;
        int end = format.IndexOf(Quote, start + 1);
        if (end < 0)
            return start;
        Text = format.Substring(start + 1, end - start - 1);
        return end + 1;
    }

    public override string ApplyFormat(ref double value, bool showHiddenSymbols, CultureInfo culture, NumberFormat2 section)
    {
        return Text;
    }

    public override string ApplyFormat(string value, bool showHiddenSymbols)
    {
        return Text;
    }

    internal override TokenType TokenType
    {
        get { return TokenType.String; }
    }
}

/// <summary>
/// Seconds ("s", "ss"); rounded to the nearest second unless milliseconds follow.
/// </summary>
internal class DigitPlaceholderPart : FormatPart
{
    private static readonly Regex s_regexp = new Regex(@"(?i)s{1,2}", RegexOptions.Compiled);

    private bool m_round = true;

    public DigitPlaceholderPart()
    {
    }

    public void SetRound(bool value)
    {
        m_round = value;
    }

    public override int Parse(string format, int index)
    {
        return Match(s_regexp, format, index);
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
        if (m_round && dateTime <= DateTime.MaxValue.AddMilliseconds(-500.0))
        {
            dateTime = dateTime.AddMilliseconds(500.0);
        }
        int second = dateTime.Second;
        if (Text.Length > 1)
        {
            return second.ToString("00");
        }
        return second.ToString();
    }

    public override string ApplyFormat(string value, bool showHiddenSymbols)
    {
        return string.Empty;
    }

    internal override TokenType TokenType
    {
        get { return TokenType.Second; }
    }
}

/// <summary>
/// Elapsed seconds ("[s]", "[ss]").
/// </summary>
internal class ZeroPlaceholderPart : FormatPart
{
    private static readonly Regex s_regexp = new Regex(@"\[s{1,7}\]", RegexOptions.Compiled);

    public override int Parse(string format, int index)
    {
        return Match(s_regexp, format, index);
    }

    public override string ApplyFormat(ref double value, bool showHiddenNames, CultureInfo culture, NumberFormat2 section)
    {
        double seconds = value * 86400;
        return ((int)seconds).ToString();
    }

    public override string ApplyFormat(string value, bool showHiddenNames)
    {
        return String.Empty;
    }

    internal override TokenType TokenType
    {
        get { return TokenType.SecondTotal; }
    }
}

/// <summary>
/// Digit placeholder '#': no leading zeros; after the decimal point no trailing zeros.
/// </summary>
internal class PlaceholderToken : DigitBase
{
    private const char Hash = '#';

    private bool m_afterDecimalPoint;

    public void SetAfterDecimalPoint(bool value)
    {
        m_afterDecimalPoint = value;
    }

    public override char EscapeChar
    {
        get { return Hash; }
    }

    internal override TokenType TokenType
    {
        get { return TokenType.InsignificantDigit; }
    }

    protected internal override string Token(double value, int place, bool ignoreTrailingZeroes)
    {
        // DigitBase.ApplyFormat leaves value 0 only when no digit was left (a leading position);
        // GetHasDecimalPoint tells a zero between digits from a trailing one.
        if (place == 0 && (value == 0d ? !m_afterDecimalPoint : m_afterDecimalPoint && !GetHasDecimalPoint()))
            return Blank;
        return base.Token(value, place, ignoreTrailingZeroes);
    }

    protected virtual string Blank
    {
        get { return string.Empty; }
    }
}

/// <summary>
/// Digit placeholder '?': as '#', with a space where '#' shows nothing.
/// </summary>
internal class SectionPart : PlaceholderToken
{
    private const char Question = '?';

    public override char EscapeChar
    {
        get { return Question; }
    }

    internal override TokenType TokenType
    {
        get { return TokenType.PlaceReservedDigit; }
    }

    protected override string Blank
    {
        get { return " "; }
    }
}

/// <summary>
/// Thousands separator ','. Between digits it only turns grouping on (NumberFormat2.HasThousandsGroup); after the last
/// digit each one divides the value by 1000.
/// </summary>
internal class DayPart : EscapedLiteral
{
    private const char Comma = ',';

    private bool m_enabled;

    public void SetEnabled(bool value)
    {
        m_enabled = value;
    }

    public double Apply(double value)
    {
        if (!m_enabled)
            return value;
        return value / 1000d;
    }

    public override char EscapeChar
    {
        get { return Comma; }
    }

    public override string ApplyFormat(ref double value, bool showHiddenSymbols, CultureInfo culture, NumberFormat2 section)
    {
        return string.Empty;
    }

    internal override TokenType TokenType
    {
        get { return TokenType.ThousandsSeparator; }
    }
}

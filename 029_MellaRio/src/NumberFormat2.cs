/*
 * Turns one section of a spreadsheet number format, given as a list of parsed tokens, into a
 * formatter for doubles and text. PrepareTokens runs once: it scans the tokens for the decimal
 * point, scientific marker, fraction slash, condition and culture, then fixes the index ranges
 * that hold the integer, decimal, exponent and fraction parts. FormatValue splits a number into
 * those parts and renders each part over its token range from right to left, while
 * FormatTextSections joins the output of every token. FormatType is found lazily by testing every
 * token against allowed type sets. Both formatting entry points call PrepareTokens first.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using MellaRio;
using MellaRio.Core.FormatParser.FormatTokens;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

internal class NumberFormat2 : XlsObject
{
    #region Fields
    /// <summary>
    /// Marks an index or count as "not found". The index fields below start at this value, so a
    /// test of "&gt;= 0" means the token was seen.
    /// </summary>
    private const int m_errValue = -1;

    private const string m_groupSeparator = ",";
    private const string m_minusSign = "-";

    /// <summary>
    /// Pairs of allowed token types (sorted) and the format type they describe.
    /// </summary>
    private static readonly object[] m_dictTokenTypeToFormat = new object[]
    {
        new TokenType[] { default(TokenType), TokenType.String, TokenType.ReservedPlace, TokenType.Character, TokenType.Color },
        CellFormatType.Unknown,
        new TokenType[] { TokenType.General, TokenType.Culture },
        CellFormatType.General,
        new TokenType[] { default(TokenType), TokenType.String, TokenType.ReservedPlace, TokenType.Character, TokenType.Color,
            TokenType.Condition, TokenType.Text, TokenType.Asterix, TokenType.Culture },
        CellFormatType.Text,
        new TokenType[] { default(TokenType), TokenType.String, TokenType.ReservedPlace, TokenType.Character, TokenType.Color,
            TokenType.Condition, TokenType.SignificantDigit, TokenType.InsignificantDigit, TokenType.PlaceReservedDigit,
            TokenType.Percent, TokenType.Scientific, TokenType.ThousandsSeparator, TokenType.DecimalPoint,
            TokenType.Asterix, TokenType.Fraction, TokenType.Culture },
        CellFormatType.Number,
        new TokenType[] { default(TokenType), TokenType.Day, TokenType.String, TokenType.ReservedPlace, TokenType.Character,
            TokenType.Color, TokenType.Condition, TokenType.SignificantDigit, TokenType.InsignificantDigit,
            TokenType.PlaceReservedDigit, TokenType.Percent, TokenType.Scientific, TokenType.ThousandsSeparator,
            TokenType.DecimalPoint, TokenType.Asterix, TokenType.Fraction, TokenType.Culture },
        CellFormatType.Number,
        new TokenType[] { default(TokenType), TokenType.Hour, TokenType.Hour24, TokenType.Minute, TokenType.MinuteTotal,
            TokenType.Second, TokenType.SecondTotal, TokenType.Year, TokenType.Month, TokenType.Day, TokenType.String,
            TokenType.ReservedPlace, TokenType.Character, TokenType.AmPm, TokenType.Color, TokenType.Condition,
            TokenType.SignificantDigit, TokenType.DecimalPoint, TokenType.Asterix, TokenType.Fraction, TokenType.Culture },
        CellFormatType.DateTime
    };

    /// <summary>
    /// these group of records separate interesting parts of a number format
    /// </summary>
    private static readonly TokenType[] m_timeMinute = new TokenType[] { TokenType.Minute };
    /// <summary>
    /// Stop types for the forward search in ConvertMinuteToken. Meeting any of these before a
    /// second token means the "m" token is not taken as minutes. m_timeMinute is the stop set for
    /// the backward search toward an hour.
    /// </summary>
    private static readonly TokenType[] m_timeSecond = new TokenType[] { TokenType.Minute, TokenType.Hour, TokenType.Day, TokenType.Month, TokenType.Year };
    /// <summary>
    /// Digit type whose tokens CombineMilliseconds collects after a decimal point in a date/time
    /// format.
    /// </summary>
    private static readonly TokenType[] m_significant = new TokenType[] { TokenType.SignificantDigit };
    /// <summary>
    /// Tokens that HasDateTokens looks for.
    /// </summary>
    private static readonly TokenType[] m_dateTokens = new TokenType[] { TokenType.Day, TokenType.Month, TokenType.Year };

    /// <summary>
    /// Copy of the caller's list. ConvertMinuteToken and CombineMilliseconds replace or remove
    /// entries in it, so the caller's list is left unchanged.
    /// </summary>
    private List<FormatPart> m_tokens;

    //parsed format
    private bool m_isPrepared;
    /// <summary>
    /// True when DayPart tokens follow the last digit. ApplyDayParts then feeds the value through
    /// them before formatting.
    /// </summary>
    private bool m_hasDayParts;
    private int m_decimalDigits;
    private int m_integerDigits;
    private bool m_hasFraction;
    /// <summary>
    /// Index of the leftmost numerator digit. The integer part ends just before it.
    /// </summary>
    private int m_numeratorIndex;
    /// <summary>
    /// Index of the rightmost denominator digit.
    /// </summary>
    private int m_denominatorIndex;
    /// <summary>
    /// Width of the denominator digit group. It is passed to Fraction2.Approximate as the
    /// denominator digit limit.
    /// </summary>
    private int m_denominatorDigits;
    private ConditionParser m_condition;
    private LocaleCultureParser m_culture;
    private CellFormatType m_formatType;
    private bool m_hasThousands;
    /// <summary>
    /// Set when a second decimal point is seen. DetectFormatType then skips the Number entries, so
    /// such a format can only be detected as another type.
    /// </summary>
    private bool m_hasSeveralDecimalPoints;
    /// <summary>
    /// Copied from the leading culture token. When set, FormatValue prints the value as a long date
    /// and FormatTextSections returns text unchanged.
    /// </summary>
    private bool m_isSentinelLocale;
    /// <summary>
    /// The positional checks use "&gt; 0", so a decimal point or scientific marker at index 0 is
    /// treated as absent when the ranges are built.
    /// </summary>
    private int m_decPointIndex = m_errValue;
    private int m_scientificIndex = m_errValue;
    private int m_lastDigitIndex = m_errValue;
    private int m_fractionIndex = m_errValue;
    /// <summary>
    /// Last token index of the integer part. FormatValue renders tokens 0 through this index with
    /// the integer value.
    /// </summary>
    private int m_integerEndIndex = m_errValue;
    /// <summary>
    /// Last token index of the decimal part. It ends before the scientific marker when one is
    /// present.
    /// </summary>
    private int m_decimalEndIndex = m_errValue;
    #endregion

    /// <summary>
    /// Leaves m_tokens null. Every member that reads tokens would fail until a list is assigned.
    /// </summary>
    private NumberFormat2(ExcelObjectFactory application, object parent)
        : base(application, parent)
    { }

    /// <summary>
    /// Initializes a new instance of the <see cref="NumberFormat2"/> class.
    /// </summary>
    /// <param name="application">The application.</param>
    /// <param name="parent">The parent object.</param>
    /// <param name="tokens">The tokens.</param>
    public NumberFormat2(ExcelObjectFactory application, object parent, List<FormatPart> tokens)
        : base(application, parent)
    {
        // The token list is required. An empty list is accepted and gives an empty result from
        // FormatTextSections.
        if (tokens == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 14));
        m_tokens = new List<FormatPart>(tokens);
        // Preparing here means the index fields are valid before any formatting call.
        PrepareTokens();
    }

    /// <summary>
    /// Parses the tokens.
    /// </summary>
    public void PrepareTokens()
    {
        // The flag is set near the end of this method, so later calls from FormatValue and
        // FormatTextSections return at once.
        if (m_isPrepared)
            return;

        // ScanTokens must run first. FindLastDigitIndex relies on m_scientificIndex, MarkDayParts
        // on m_decPointIndex, and format detection on m_hasSeveralDecimalPoints and on the minute
        // tokens it has already changed to months.
        ScanTokens();
        m_lastDigitIndex = FindLastDigitIndex();
        // Day parts can only stand after the last digit (or after the decimal point, whichever is
        // later).
        m_hasDayParts = MarkDayParts(m_lastDigitIndex + 1);

        // Reading FormatType here triggers DetectFormatType, which runs after ScanTokens so the
        // token types it tests are final.
        if (FormatType == CellFormatType.Number)
        {
            m_decimalDigits = GetDecimalDigitCount();
            m_integerDigits = GetIntegerDigitCount();
            PrepareFraction();
        }
        else if (FormatType == CellFormatType.DateTime)
        {
            // In a date/time format the point and the digits after it become one millisecond
            // token. Clearing the decimal point index and fraction flag stops FormatValue from
            // treating them as number parts.
            CombineMilliseconds();
            m_decPointIndex = m_errValue;
            m_hasFraction = false;
        }
        else
        {
            // Text, General and Unknown formats have no digit counts, so DecimalPlaces returns -1
            // for them.
            m_decimalDigits = m_errValue;
            m_integerDigits = m_errValue;
        }

        int count = TokenCount;
        // By default both parts reach the last token. The scientific marker, fraction and decimal
        // point narrow these ranges below.
        m_decimalEndIndex = count - 1;
        m_integerEndIndex = count - 1;

        if (m_scientificIndex > 0)
        {
            // With "0.00E+00" (scientific marker at 4), the decimal part covers tokens 1 to 3 and
            // the exponent covers tokens 4 to the end.
            m_decimalEndIndex = m_scientificIndex - 1;
            m_integerEndIndex = m_decimalEndIndex;
        }
        else if (m_hasFraction)
        {
            PrepareFraction();
            m_integerEndIndex = m_numeratorIndex - 1;
        }

        // The decimal point always bounds the integer part, even after the scientific or fraction
        // branch.
        if (m_decPointIndex > 0)
            m_integerEndIndex = m_decPointIndex - 1;

        if (FormatType == CellFormatType.Number)
            m_hasThousands = HasThousandsGroup();

        m_isPrepared = true;

        if (m_tokens.Count > 0)
        {
            LocaleCultureParser culture = m_tokens[0] as LocaleCultureParser;
            if (culture != null)
                m_isSentinelLocale = culture.HasSentinelLocale;
        }
    }

    /// <summary>
    /// Checks whether a thousands separator stands between two digits of the integer part.
    /// </summary>
    private bool HasThousandsGroup()
    {
        // The loop stops one token before m_integerEndIndex, so the token at i + 1 is still inside
        // the integer part. For "#,##0", the separator at index 1 has a digit on both sides, so
        // the result is true.
        int last = m_integerEndIndex - 1;
        for (int i = 0; i <= last; i++)
        {
            if (TokenAt(i).TokenType != TokenType.ThousandsSeparator)
                continue;
            if (!(TokenAt(i - 1) is DigitBase))
                continue;
            if (TokenAt(i + 1) is DigitBase)
                return true;
        }
        return false;
    }

    /// <summary>
    /// Finds the positions of the significant tokens.
    /// </summary>
    private void ScanTokens()
    {
        // Only the first digit token in list order gets the trailing flag. Because ranges are
        // rendered right to left, that leftmost placeholder is the one that outputs any extra
        // high-order digits.
        bool firstDigitFound = false;
        m_hasSeveralDecimalPoints = false;
        int count = TokenCount;

        for (int i = 0; i < count; i++)
        {
            FormatPart token = TokenAt(i);
            TokenType type = token.TokenType;

            if (type == TokenType.Minute)
            {
                // The replacement token is not examined again in this pass.
                ConvertMinuteToken(i);
                continue;
            }

            switch (type)
            {
                case TokenType.AmPm:
                    {
                        // An AM/PM marker switches the nearest hour token before it (searching
                        // with wrap-around) to twelve-hour output.
                        HourFormatter hour = GetTokenGroup(i);
                        if (hour != null)
                            hour.IsTwelveHour = true;
                        break;
                    }
                case TokenType.Condition:
                    // Only one condition is allowed per section; a second one throws
                    // FormatException.
                    if (m_condition != null)
                        throw new FormatException(RecordTableEnumerator.b("", 12));
                    m_condition = (ConditionParser)token;
                    break;
                case TokenType.SignificantDigit:
                case TokenType.InsignificantDigit:
                case TokenType.PlaceReservedDigit:
                    {
                        DigitBase digit = (DigitBase)token;
                        if (!firstDigitFound)
                        {
                            digit.SetTrailing(true);
                            firstDigitFound = true;
                        }
                        break;
                    }
                case TokenType.Scientific:
                    // A second scientific marker throws FormatException, raised inside
                    // SetIndexOnce.
                    SetIndexOnce(ref m_scientificIndex, i);
                    break;
                case TokenType.DecimalPoint:
                    // A second decimal point does not move the index. It only sets the flag that
                    // rules out the Number type.
                    if (m_decPointIndex >= 0)
                        m_hasSeveralDecimalPoints = true;
                    else
                        SetIndexOnce(ref m_decPointIndex, i);
                    break;
                case TokenType.Fraction:
                    // A second slash clears the fraction flag but keeps m_fractionIndex at the
                    // first slash.
                    if (m_fractionIndex >= 0)
                    {
                        m_hasFraction = false;
                    }
                    else
                    {
                        m_fractionIndex = i;
                        m_hasFraction = true;
                    }
                    break;
                case TokenType.Culture:
                    // Only one culture token is allowed; a second one throws FormatException.
                    if (m_culture != null)
                        throw new FormatException(RecordTableEnumerator.b("", 12));
                    m_culture = (LocaleCultureParser)token;
                    break;
            }
        }

        MarkDecimalDigits();
    }

    /// <summary>
    /// Marks the placeholders that stand after the decimal point.
    /// </summary>
    private void MarkDecimalDigits()
    {
        if (m_decPointIndex < 0)
            return;

        // Walks from the end back toward the decimal point and skips tokens that are not digits.
        // It stops at the first digit that is not a PlaceholderToken, so only the run of
        // placeholders nearest the end is marked.
        for (int i = TokenCount - 1; i > m_decPointIndex; i--)
        {
            DigitBase digit = m_tokens[i] as DigitBase;
            if (digit == null)
                continue;
            PlaceholderToken placeholder = digit as PlaceholderToken;
            if (placeholder == null)
                return;
            placeholder.SetAfterDecimalPoint(true);
        }
    }

    /// <summary>
    /// Searches backwards (wrapping around) for the hour token that belongs to the given position.
    /// </summary>
    public HourFormatter GetTokenGroup(int index)
    {
        // Starts one token before index and wraps from 0 to the last token. The token at index
        // itself is checked last, and null is returned after one full turn without finding an
        // hour.
        int i = index;
        while (true)
        {
            i--;
            if (i < 0)
                i += TokenCount;

            FormatPart token = TokenAt(i);
            if (token.TokenType == TokenType.Hour)
                return (HourFormatter)token;
            if (i == index)
                return null;
        }
    }

    public string FormatNumber(double value)
    {
        return FormatValue(value, false);
    }

    public string FormatText(string value)
    {
        return FormatTextSections(value, false);
    }

    /// <summary>
    /// Returns formatted value
    /// </summary>
    public string FormatValue(double value, bool showHidden)
    {
        // Preparation must happen before PrepareValue, because PrepareValue needs m_hasDayParts
        // and m_lastDigitIndex.
        PrepareTokens();
        PrepareValue(ref value, showHidden);

        // With the sentinel locale, the value is read as an OLE Automation date and printed as a
        // long date. The tokens are not used.
        if (m_isSentinelLocale)
        {
            DateTime date = DateTime.FromOADate(value);
            return date.ToLongDateString();
        }

        int count = TokenCount;
        double decimalValue = 0d;

        // The exponent is the power of ten of the leading digit, and 0 for a zero value. For
        // example, 12345 gives exponent 4 and mantissa 1.2345.
        double exponent = value != 0d ? Math.Floor(Math.Log10(Math.Abs(value))) : value;
        double mantissa = value / Math.Pow(10d, exponent);

        if (m_scientificIndex > 0)
        {
            // The mantissa keeps as many integer digits as the format has before the point. With
            // three integer digits, 12345 becomes mantissa 123.45 and exponent 2.
            int shift = m_integerDigits - 1;
            mantissa *= Math.Pow(10d, shift);
            exponent -= shift;
            value = mantissa;
        }

        bool isNegative = value < 0d;

        if (m_formatType == CellFormatType.Number && !m_hasFraction)
        {
            // The fraction is scaled to an integer count of decimal units and rounded half up.
            // With two decimals, 1.999 gives 99.9, which rounds to 100. That reaches the limit, so
            // the decimal part becomes 0 and the integer part becomes 2 (or -2 for -1.999).
            value = SplitFraction(value, out decimalValue);
            double limit = Math.Pow(10d, m_decimalDigits);
            decimalValue *= limit;
            decimalValue = RoundHalfUp(decimalValue);

            if (decimalValue >= limit)
            {
                decimalValue -= limit;
                if (isNegative)
                    value--;
                else
                    value++;
            }
        }

        // This drops the sign when both parts round to zero. With format "0", -0.4 prints "0", but
        // -0.6 carries to -1 above and keeps its sign.
        if (value == 0d)
            isNegative &= decimalValue > 0d;

        // Each range is rendered right to left (forward is false). The decimal range starts at the
        // decimal point token, so the point's own text is included.
        string result = FormatRange(value, showHidden, 0, m_integerEndIndex, false, m_hasThousands, isNegative);

        if (m_decPointIndex > 0)
            result += FormatRange(decimalValue, showHidden, m_decPointIndex, m_decimalEndIndex, false);

        if (m_scientificIndex > 0)
        {
            // The exponent has its own sign flag. The tokens between the scientific marker and its
            // digits produce any literal sign text.
            result += FormatRange(exponent, showHidden, m_decimalEndIndex + 1, count - 1, false, false, exponent < 0d);
            return result;
        }

        if (!m_hasFraction)
            return result;

        // If the integer range holds a digit, only the remainder after the whole part goes into
        // the fraction. Otherwise the whole absolute value is approximated. A zero remainder
        // leaves the integer part alone.
        decimalValue = value;
        if (HasDigitBetween(0, m_integerEndIndex))
        {
            double whole = value > 0d ? Math.Floor(value) : Math.Ceiling(value);
            decimalValue = Math.Abs(decimalValue - whole);
        }

        if (decimalValue == 0d)
            return result;

        // Numerator, denominator and any trailing tokens are rendered over consecutive ranges. The
        // tail gets 0 so trailing text is printed with no digits consumed.
        Fraction2 fraction = Fraction2.Approximate(decimalValue, m_denominatorDigits);
        long numerator = (long)fraction.Numerator;
        long denominator = (long)fraction.Denominator;

        result += FormatRange(numerator, showHidden, m_integerEndIndex + 1, m_fractionIndex, false);
        result += FormatRange(denominator, showHidden, m_fractionIndex + 1, m_denominatorIndex, false);
        result += FormatRange(0d, showHidden, m_denominatorIndex + 1, count - 1, false);
        return result;
    }

    /// <summary>
    /// Formats a text value with all sections of the format.
    /// </summary>
    public string FormatTextSections(string value, bool showHidden)
    {
        PrepareTokens();

        // Number and date/time sections leave text unchanged.
        if (m_formatType != CellFormatType.Text && m_formatType != CellFormatType.General)
            return value;

        if (m_isSentinelLocale)
            return value;

        int count = m_tokens.Count;
        string result = string.Empty;

        if (count > 1)
        {
            StringBuilder builder = new StringBuilder();
            // Every token formats the same string. Inserting at position 0 while walking backward
            // keeps the output in token order.
            for (int i = count - 1; i >= 0; i--)
            {
                FormatPart token = m_tokens[i];
                string text = token.ApplyFormat(value, showHidden);
                builder.Insert(0, text);
            }
            result = builder.ToString();
        }
        else if (count == 1)
        {
            FormatPart token = m_tokens[0];
            result = token.ApplyFormat(value, showHidden);
        }

        return result;
    }

    private void SetIndexOnce(ref int index, int value)
    {
        // Any index already at 0 or more counts as set, so a second call for the same field throws
        // FormatException.
        if (index >= 0)
            throw new FormatException();
        index = value;
    }

    private string FormatRange(double value, bool showHidden, int startIndex, int endIndex, bool forward)
    {
        return FormatRange(value, showHidden, startIndex, endIndex, forward, false, false);
    }

    /// <summary>
    /// Formats the value with the tokens between start and end index.
    /// </summary>
    private string FormatRange(double value, bool showHidden, int startIndex, int endIndex, bool forward, bool useThousands, bool addMinus)
    {
        StringBuilder builder = new StringBuilder();
        // Every caller shown passes forward as false. The range is then walked from endIndex down
        // to startIndex and each piece is inserted at the front.
        int step = forward ? 1 : -1;
        int first = forward ? startIndex : endIndex;
        int last = forward ? endIndex : startIndex;
        int digitCount = 0;
        CultureInfo culture = Culture;
        int signPosition = -1;
        // Digit tokens consume the running value, but SetScaledValue and each non-digit token get
        // this untouched copy.
        double originalValue = value;

        for (int i = first; IsInRange(last, forward, i); i += step)
        {
            FormatPart token = m_tokens[i];
            DigitBase digit = token as DigitBase;

            if (digit != null)
            {
                digit.SetScaledValue(originalValue);
                digitCount = FormatDigitPart(digit, i, first, ref value, digitCount, builder, forward, showHidden, useThousands);

                if (!forward)
                {
                    // After the loop this holds the builder length just after the leftmost digit
                    // was added, counted from the right end.
                    signPosition = builder.Length;
                }
                else if (addMinus)
                {
                    AppendString(builder, forward, RecordTableEnumerator.b("", 9));
                    addMinus = false;
                }
            }
            else
            {
                // A copy is passed by ref so literal tokens can't change the value the digits
                // still have to consume.
                double tokenValue = originalValue;
                string text = token.ApplyFormat(ref tokenValue, showHidden, culture, this);
                if (text != null)
                    AppendString(builder, forward, text);
            }
        }

        // Puts the minus sign right before the leftmost digit, after any literal text added to its
        // left. For tokens "$0" and value 5, the builder holds "5" (signPosition 1), then "$5",
        // and the sign goes in at 2 - 1 = 1, giving "$-5".
        if (signPosition >= 0 && addMinus)
            builder.Insert(builder.Length - signPosition, RecordTableEnumerator.b("", 9));

        return builder.ToString();
    }

    private int FormatDigitPart(DigitBase digit, int index, int firstIndex, ref double value, int digitCount, StringBuilder builder, bool forward, bool showHidden, bool useThousands)
    {
        if (digit == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 17));

        CultureInfo culture = Culture;
        string text;

        // A non-trailing placeholder formats once and updates value through ApplyFormat.
        if (!digit.GetTrailing())
        {
            text = digit.ApplyFormat(ref value, showHidden, culture, this);
            digitCount = AppendDigits(index, firstIndex, digitCount, text, builder, forward, useThousands);
            return digitCount;
        }

        // The trailing placeholder works on the absolute value and repeats while the updated value
        // stays at 1 or more, so this one token can print every remaining high-order digit. The
        // sign is restored afterwards for the caller.
        bool isNegative = value < 0d;
        value = Math.Abs(value);

        do
        {
            text = digit.ApplyFormat(ref value, showHidden, culture, this);
            digitCount = AppendDigits(index, firstIndex, digitCount, text, builder, forward, useThousands);
        }
        while (value >= 1d);

        if (isNegative)
            value = -value;

        return digitCount;
    }

    private int AppendDigits(int index, int firstIndex, int digitCount, string text, StringBuilder builder, bool forward, bool useThousands)
    {
        if (text == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 12));

        // digitCount counts digit pieces added so far in this range. It is carried between calls
        // through the return value.
        digitCount++;

        // Before the fourth piece a group separator from the current culture is added, and the
        // count restarts at 1. Building 1234567 right to left gives "567", then ",567" and
        // "4,567". The test uses m_hasThousands, and never fires for the first token processed or
        // for empty text.
        if (m_hasThousands && text.Length > 0 && index != firstIndex && digitCount == 4)
        {
            AppendString(builder, forward, CultureInfo.CurrentCulture.NumberFormat.NumberGroupSeparator);
            digitCount = 1;
        }

        AppendString(builder, forward, text);
        return digitCount;
    }

    private void AppendString(StringBuilder builder, bool forward, string text)
    {
        if (builder == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 16));
        if (text == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 16));

        // In backward mode text goes to the front, so pieces come out in token order.
        if (forward)
        {
            builder.Append(text);
            return;
        }
        builder.Insert(0, text);
    }

    private bool IsInRange(int limit, bool forward, int index)
    {
        // Backward walks stop below the limit; forward walks stop above it.
        if (!forward)
            return index >= limit;
        return index <= limit;
    }

    /// <summary>
    /// Finds the index of the last digit of the integer part.
    /// </summary>
    private int FindLastDigitIndex()
    {
        int result = m_errValue;
        int count = TokenCount;
        // With a scientific marker, only the mantissa side is searched for the last integer digit.
        int start = m_scientificIndex > 0 ? m_scientificIndex - 1 : count - 1;

        for (int i = start; i >= 0; i--)
        {
            DigitBase digit = TokenAt(i) as DigitBase;
            if (digit != null)
            {
                result = i;
                break;
            }
        }

        // The first digit after the marker is made trailing, so it prints every exponent digit
        // beyond the placeholders to its right.
        if (m_scientificIndex > 0)
        {
            for (int i = m_scientificIndex; i < count; i++)
            {
                DigitBase digit = TokenAt(i) as DigitBase;
                if (digit != null)
                {
                    digit.SetTrailing(true);
                    break;
                }
            }
        }

        return result;
    }

    private bool MarkDayParts(int start)
    {
        // Starts at the later of the decimal point and the token after the last digit, never below
        // 0.
        start = Math.Max(m_decPointIndex, start);
        start = Math.Max(0, start);
        int count = TokenCount;

        if (start >= count)
            return false;

        DayPart part = m_tokens[start] as DayPart;
        bool result = part != null;

        // Enables consecutive DayPart tokens only. The first token that is not a DayPart ends the
        // run.
        while (part != null)
        {
            part.SetEnabled(true);
            start++;
            if (start >= count)
                break;
            part = m_tokens[start] as DayPart;
        }

        return result;
    }

    private void ApplyDayParts(ref double value, bool showHidden)
    {
        if (!m_hasDayParts)
            return;

        int count = TokenCount;
        // Each consecutive DayPart after the last digit changes the value in turn, and the first
        // other token stops the chain.
        for (int i = m_lastDigitIndex + 1; i < count; i++)
        {
            DayPart part = m_tokens[i] as DayPart;
            if (part == null)
                return;
            value = part.Apply(value);
        }
    }

    private void PrepareValue(ref double value, bool showHidden)
    {
        ApplyDayParts(ref value, showHidden);

        int count = TokenCount;
        for (int i = 0; i < count; i++)
        {
            FormatPart token = TokenAt(i);
            // Each percent token multiplies by 100, so "0%%" scales 0.5 to 5000.
            if (token.TokenType == TokenType.Percent)
                value = value * 100d;
        }
    }

    private int GetDecimalDigitCount()
    {
        int result = 0;
        // For "0.00", the decimal point is at 1 and the last digit at 3, giving 2 decimals. There
        // are no decimals without a point past index 0 or with no digit after it.
        if (m_decPointIndex <= 0)
            return result;
        if (m_lastDigitIndex < m_decPointIndex)
            return result;
        return CountDigits(m_decPointIndex, m_lastDigitIndex);
    }

    private int GetIntegerDigitCount()
    {
        int end = TokenCount - 1;
        if (m_decPointIndex > 0)
            end = m_decPointIndex;
        else if (m_scientificIndex > 0)
            end = m_scientificIndex;
        // Counts digit tokens from the start through the decimal point or scientific marker, or
        // through the last token. "0.00E+00" gives 1.
        return CountDigits(0, end);
    }

    private int CountDigits(int start, int end)
    {
        int count = TokenCount;

        if (start < 0 || start > count)
            throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 13), RecordTableEnumerator.b("", 13));
        if (end < 0 || end > count)
            throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 13), RecordTableEnumerator.b("", 13));

        int result = 0;
        // Both bounds are inclusive.
        for (int i = start; i <= end; i++)
        {
            if (m_tokens[i] is DigitBase)
                result++;
        }
        return result;
    }

    private void PrepareFraction()
    {
        if (!m_hasFraction)
            return;

        // For "# ??/??", tokens 0 to 6 with the slash at 4 give numerator start 2, denominator end
        // 6 and denominator start 5. That makes 6 - 5 + 1 = 2 denominator digits.
        m_numeratorIndex = FindDigitGroupEnd(m_fractionIndex, false);
        m_denominatorIndex = FindDigitGroupEnd(m_fractionIndex, true);
        m_denominatorDigits = m_denominatorIndex - FindDigitGroupEnd(m_denominatorIndex, false) + 1;

        if (FormatType != CellFormatType.Number)
            return;

        // A Number format with a slash but no digit before it is rejected.
        if (m_numeratorIndex < 0)
            throw new ArgumentException(RecordTableEnumerator.b("", 13));

        DigitBase numerator = (DigitBase)m_tokens[m_numeratorIndex];
        // The leftmost numerator digit becomes trailing so it can print numerators wider than its
        // placeholders.
        numerator.SetTrailing(true);
    }

    /// <summary>
    /// Finds the first group of digits in the given direction and returns the index of its far end.
    /// </summary>
    private int FindDigitGroupEnd(int start, bool forward)
    {
        int step = forward ? 1 : -1;
        int index = start;
        int count = TokenCount;
        bool found = false;

        // First skips tokens until a digit in the search direction, then moves across the
        // contiguous digits. It returns the last digit index reached (leftmost when going back,
        // rightmost going forward), or -1 if there is no digit.
        while (index >= 0 && index < count)
        {
            if (m_tokens[index] is DigitBase)
            {
                found = true;
                break;
            }
            index += step;
        }

        if (!found)
            return -1;

        index += step;
        while (index >= 0 && index < count && m_tokens[index] is DigitBase)
            index += step;

        return index - step;
    }

    private bool HasDigitBetween(int start, int end)
    {
        int count = TokenCount;
        // The end bound is exclusive after clamping. FormatValue passes m_integerEndIndex, so the
        // last integer token is not tested.
        start = Math.Max(start, 0);
        end = Math.Min(end, count - 1);

        for (int i = start; i < end; i++)
        {
            if (m_tokens[i] is DigitBase)
                return true;
        }
        return false;
    }

    public bool MatchesCondition(double value)
    {
        // With no condition this returns false.
        if (HasCondition)
            return m_condition.Compare(value);
        return false;
    }

    /// <summary>
    /// Detects the format type.
    /// </summary>
    private void DetectFormatType()
    {
        // Detection starts from Unknown, and the FormatType getter calls it again whenever the
        // stored type is still Unknown.
        m_formatType = CellFormatType.Unknown;

        // The table holds pairs of an allowed-type array and its format type. The first array that
        // accepts every token wins, so tokens made only of strings, reserved places, characters
        // and colors give Unknown, and "0.00" first fits the Number set.
        for (int i = 0; i < m_dictTokenTypeToFormat.Length; i += 2)
        {
            TokenType[] types = (TokenType[])m_dictTokenTypeToFormat[i];
            CellFormatType format = (CellFormatType)m_dictTokenTypeToFormat[i + 1];

            if (format == CellFormatType.Number && m_hasSeveralDecimalPoints)
                continue;

            if (MatchTokenTypes(types))
            {
                m_formatType = format;
                return;
            }
        }
    }

    /// <summary>
    /// Checks whether all tokens are of the allowed types.
    /// </summary>
    private bool MatchTokenTypes(TokenType[] types)
    {
        if (types == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 14));

        int count = TokenCount;
        // An empty token list also returns true from the final return, so it matches the first
        // entry tried.
        if (count == 0 && types.Length == 0)
            return true;

        for (int i = 0; i < count; i++)
        {
            FormatPart token = TokenAt(i);
            // Every token must be allowed; one stray type rejects the whole set.
            if (!ContainsSorted(types, token.TokenType))
                return false;
        }
        return true;
    }

    /// <summary>
    /// Replaces a minute token that is not next to an hour or second by a month token.
    /// </summary>
    private void ConvertMinuteToken(int index)
    {
        FormatPart token = TokenAt(index);

        if (token.TokenType != TokenType.Minute)
            throw new ArgumentException(RecordTableEnumerator.b("", 15));

        bool isMinute;
        // "m" stays minutes if a backward search finds an hour before another minute, or if a
        // forward search finds a second before a minute, hour, day, month or year. In "yyyy-mm-dd"
        // neither search succeeds, so "mm" becomes a month. In "hh:mm" the hour is found.
        if (FindToken(index - 1, m_timeMinute, false, TokenType.Hour, TokenType.Hour24) != -1)
            isMinute = true;
        else
            isMinute = FindToken(index + 1, m_timeSecond, true, TokenType.Second, TokenType.SecondTotal) != -1;

        if (isMinute)
            return;

        MonthFormatToken month = new MonthFormatToken();
        // The month token keeps the same token text.
        month.SetToken(token.GetToken());
        m_tokens[index] = month;
    }

    /// <summary>
    /// Searches for a token of one of the given types, stopping at any of the stop types.
    /// </summary>
    private int FindToken(int start, TokenType[] stopTypes, bool forward, params TokenType[] searchTypes)
    {
        int count = TokenCount;
        int step = forward ? 1 : -1;

        for (int i = start; i >= 0 && i < count; i += step)
        {
            FormatPart token = TokenAt(i);
            TokenType type = token.TokenType;

            // Stop types are checked before search types, so a type in both lists ends the search.
            if (Array.IndexOf<TokenType>(stopTypes, type) != -1)
                return -1;
            if (Array.IndexOf<TokenType>(searchTypes, type) != -1)
                return i;
        }
        return -1;
    }

    /// <summary>
    /// Joins the digits after a decimal point into one millisecond token.
    /// </summary>
    private void CombineMilliseconds()
    {
        bool noMilliseconds = true;
        int count = TokenCount;
        int i = 0;

        while (i < count)
        {
            FormatPart token = TokenAt(i);
            if (token.TokenType == TokenType.DecimalPoint)
            {
                int start = i;
                string digits = string.Empty;
                i++;

                // Collects the text of each SignificantDigit token right after the point. The
                // point's own text is not included.
                while (i < count && Array.IndexOf<TokenType>(m_significant, TokenAt(i).TokenType) != -1)
                {
                    digits += TokenAt(i).GetToken();
                    i++;
                }

                if (i != start + 1)
                {
                    // For "ss.000" the point and three zeros (4 tokens) become one millisecond
                    // token with text "000", and count drops by 3.
                    MilliSecondToken milliseconds = new MilliSecondToken();
                    milliseconds.SetToken(digits);
                    int length = i - start;
                    m_tokens.RemoveRange(start, length);
                    m_tokens.Insert(start, milliseconds);
                    count -= length - 1;
                    noMilliseconds = false;
                }
            }
            i++;
        }

        if (noMilliseconds)
            return;

        // Once milliseconds are shown, rounding is turned off on every Second token. Each Second
        // token is cast to DigitPlaceholderPart.
        for (int j = 0; j < count; j++)
        {
            FormatPart token = TokenAt(j);
            if (token.TokenType == TokenType.Second)
                ((DigitPlaceholderPart)token).SetRound(false);
        }
    }

    internal bool HasDateTokens
    {
        get
        {
            // Returns true only for a DateTime format with no day, month or year token, for
            // example a time-only format.
            if (FormatType != CellFormatType.DateTime)
                return false;

            bool result = true;
            foreach (FormatPart token in m_tokens)
            {
                if (Array.IndexOf<TokenType>(m_dateTokens, token.TokenType) >= 0)
                {
                    result = false;
                    break;
                }
            }
            return result;
        }
    }

    internal void Release()
    {
        // After this the list is null, so any later token access throws.
        m_tokens.Clear();
        m_tokens = null;
        Dispose();
    }

    /// <summary>
    /// Gets the token.
    /// </summary>
    public FormatPart TokenAt(int index)
    {
        // Any index throws on an empty list.
        if (index < 0 || index > TokenCount - 1)
            throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 4), RecordTableEnumerator.b("", 4));
        return m_tokens[index];
    }

    public int TokenCount
    {
        get { return m_tokens.Count; }
    }

    public bool HasCondition
    {
        get { return m_condition != null; }
    }

    public CellFormatType FormatType
    {
        get
        {
            // A type that stays Unknown is detected again on every read.
            if (m_formatType == CellFormatType.Unknown)
                DetectFormatType();
            return m_formatType;
        }
    }

    public CultureInfo Culture
    {
        get
        {
            // With no culture token, the current culture is used.
            if (m_culture == null)
                return CultureInfo.CurrentCulture;
            return m_culture.LocaleCulture;
        }
    }

    public bool IsMinuteMode
    {
        // Returns whether exactly one fraction slash was found.
        get { return m_hasFraction; }
    }

    public bool HasDecimalPart
    {
        // Returns true when a scientific marker was found.
        get { return m_scientificIndex >= 0; }
    }

    public bool HasThousandsSeparator
    {
        get { return m_hasThousands; }
    }

    public int DecimalPlaces
    {
        // This is -1 for formats that are neither Number nor DateTime, 0 for DateTime, and the
        // counted decimals for Number.
        get { return m_decimalDigits; }
    }

    /// <summary>
    /// Binary search in a sorted array of token types.
    /// </summary>
    private static bool ContainsSorted(TokenType[] types, TokenType type)
    {
        if (types == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 6));

        int low = 0;
        int high = types.Length - 1;

        // The search works only if the array is sorted by enum value. It narrows low and high
        // until they meet or are adjacent, then tests both. Searching d in [a,b,c,d,e] ends with
        // low 2 and high 3, and types[3] matches.
        while (high != low)
        {
            int middle = (high + low) / 2;
            TokenType current = types[middle];

            if (current < type)
            {
                if (low == middle)
                    break;
                low = middle;
            }
            else
            {
                if (high == middle)
                    break;
                high = middle;
            }
        }

        if (types[low] == type)
            return true;
        return types[high] == type;
    }

    /// <summary>
    /// Splits the value into its integer part (returned) and its fractional part.
    /// </summary>
    private static double SplitFraction(double value, out double fraction)
    {
        bool isPositive = value > 0d;
        // The string lengths estimate how many decimals the value really has, which removes binary
        // noise from the fraction. For 12.34, the lengths are 5 and 2, so digits is 5 - 2 + 1 = 4,
        // and the fraction near 0.3399999 rounds to 0.34.
        int length = value.ToString().Length;
        double whole = isPositive ? Math.Floor(value) : Math.Ceiling(value);
        fraction = Math.Abs(value - whole);
        // The integer part is returned without sign, and the sign is put back at the end. The
        // fraction is always non-negative.
        double integer = Math.Abs(value) - fraction;
        int digits = length - integer.ToString().Length + 1;

        if (digits < length && digits < 15)
            fraction = Math.Round(fraction, digits);

        if (isPositive)
            return integer;
        return -integer;
    }

    internal static double RoundHalfUp(double value)
    {
        bool isPositive = value >= 0d;
        double result = isPositive ? Math.Floor(value) : Math.Ceiling(value);
        int sign = Math.Sign(value);
        double rest = isPositive ? value - result : result - value;

        // The remainder is compared with a threshold just under one half, so values a hair below
        // .5 also round away from zero. 2.5 gives 3 and -2.5 gives -3, while 2.4999999999999 stays
        // 2.
        if (rest >= 0.49999999999995)
            result += sign;

        return result;
    }

    public object CloneWithParent(object parent)
    {
        // MemberwiseClone copies the prepared index fields and the prepared flag, so the clone
        // doesn't need preparing again.
        NumberFormat2 result = (NumberFormat2)MemberwiseClone();
        result.SetParent(parent);
        // The clone gets its own token list. Each token is cloned, and the condition and culture
        // fields are pointed at the cloned tokens instead of the original's.
        result.m_tokens = new List<FormatPart>(m_tokens.Count);

        for (int i = 0; i < m_tokens.Count; i++)
        {
            FormatPart token = (FormatPart)m_tokens[i].Clone();
            result.m_tokens.Add(token);
            TokenType type = token.TokenType;

            if (type == TokenType.Condition)
                result.m_condition = (ConditionParser)token;
            else if (type == TokenType.Culture)
                result.m_culture = (LocaleCultureParser)token;
        }

        return result;
    }
}

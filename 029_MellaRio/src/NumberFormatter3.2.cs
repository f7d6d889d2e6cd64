/*
 * Formats a number or a string according to one section of a spreadsheet-style number format, held
 * as a list of parsed tokens. The constructor copies the list and runs Analyze. Analyze records
 * the key token positions (decimal point, scientific marker, fraction slash, last digit
 * placeholder) and turns minute tokens that have no nearby hour or second into a different date
 * token. It also merges millisecond digits in time formats and classifies the section against a
 * table of allowed token sets. FormatNumberValue scales the value and splits it into integer,
 * decimal, exponent and fraction parts, then renders each part through FormatRange over the
 * matching token range; FormatTextValue joins each token's text output. Analysis sets flags on the
 * tokens themselves (leading digit, decimal digit, active scaling, twelve-hour clock), and later
 * formatting depends on them.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using MellaRio;
using MellaRio.Core.FormatParser.FormatTokens;
using MellaRio.Core.Spreadsheet;
using CellsColor = MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor;

/// <summary>
/// Implements a single format in FormateParsers.
/// </summary>
internal class NumberFormatter3 : XlsObject
{
    /// <summary>
    /// Sentinel for "no such token index"; index fields start at this value and are tested with
    /// &gt;= 0 or &gt; 0.
    /// </summary>
    private const int INT_NONE = -1; 

    private const string DEFAULT_DATE_SEPARATOR = ",";
    private const string DEFAULT_TIME_SEPARATOR = "-";

    /// <summary>
    /// Pairs of allowed token types (sorted) and the format type they describe.
    /// </summary>
    private static readonly object[] FormatTypeTable = new object[]
    {
        new TokenType[]
        {
            default(TokenType), TokenType.String, TokenType.ReservedPlace, TokenType.Character, TokenType.Color
        },
        CellFormatType.Unknown,
        new TokenType[]
        {
            TokenType.General, TokenType.Culture
        },
        CellFormatType.General,
        new TokenType[]
        {
            default(TokenType), TokenType.String, TokenType.ReservedPlace, TokenType.Character, TokenType.Color,
            TokenType.Condition, TokenType.Text, TokenType.Asterix, TokenType.Culture
        },
        CellFormatType.Text,
        new TokenType[]
        {
            default(TokenType), TokenType.String, TokenType.ReservedPlace, TokenType.Character, TokenType.Color,
            TokenType.Condition, TokenType.SignificantDigit, TokenType.InsignificantDigit, TokenType.PlaceReservedDigit,
            TokenType.Percent, TokenType.Scientific, TokenType.ThousandsSeparator, TokenType.DecimalPoint,
            TokenType.Asterix, TokenType.Fraction, TokenType.Culture
        },
        CellFormatType.Number,
        new TokenType[]
        {
            default(TokenType), TokenType.Day, TokenType.String, TokenType.ReservedPlace, TokenType.Character,
            TokenType.Color, TokenType.Condition, TokenType.SignificantDigit, TokenType.InsignificantDigit,
            TokenType.PlaceReservedDigit, TokenType.Percent, TokenType.Scientific, TokenType.ThousandsSeparator,
            TokenType.DecimalPoint, TokenType.Asterix, TokenType.Fraction, TokenType.Culture
        },
        CellFormatType.Number,
        new TokenType[]
        {
            default(TokenType), TokenType.Hour, TokenType.Hour24, TokenType.Minute, TokenType.MinuteTotal,
            TokenType.Second, TokenType.SecondTotal, TokenType.Year, TokenType.Month, TokenType.Day,
            TokenType.String, TokenType.ReservedPlace, TokenType.Character, TokenType.AmPm, TokenType.Color,
            TokenType.Condition, TokenType.SignificantDigit, TokenType.DecimalPoint, TokenType.Asterix,
            TokenType.Fraction, TokenType.Culture
        },
        CellFormatType.DateTime
    };

    /// <summary>
    /// Stop set for the backward hour search in ResolveMinute: reaching another Minute token ends
    /// the search.
    /// </summary>
    private static readonly TokenType[] HourSearchStops = new TokenType[] { TokenType.Minute };

    /// <summary>
    /// Stop set for the forward second search in ResolveMinute: any minute, hour or date token ends
    /// the search.
    /// </summary>
    private static readonly TokenType[] SecondSearchStops = new TokenType[]
    {
        TokenType.Minute, TokenType.Hour, TokenType.Day, TokenType.Month, TokenType.Year
    };

    /// <summary>
    /// Only these token types are collected as millisecond digits after a decimal point in
    /// MergeMilliseconds.
    /// </summary>
    private static readonly TokenType[] MillisecondDigitTypes = new TokenType[] { TokenType.SignificantDigit };

    /// <summary>
    /// Token types that ContainsDateTokens looks for.
    /// </summary>
    private static readonly TokenType[] DateTokenTypes = new TokenType[]
    {
        TokenType.Day, TokenType.Month, TokenType.Year
    };

    #region private fields

    /// <summary>
    /// Private copy of the token list; ResolveMinute and MergeMilliseconds replace and remove
    /// entries in it, while the token objects themselves are still shared with the caller.
    /// </summary>
    private List<FormatToken2> _tokens;
    /// <summary>
    /// Makes Analyze run only once, since it mutates tokens and the list.
    /// </summary>
    private bool _isAnalyzed;
    private bool _hasScaling;
    /// <summary>
    /// Number of placeholders from the decimal point to the last digit; sets the power of ten used
    /// to round the decimal part.
    /// </summary>
    private int _decimalPlaces;
    /// <summary>
    /// Number of placeholders before the decimal point or scientific token; sets the mantissa shift
    /// in scientific formats.
    /// </summary>
    private int _integerDigits;
    private bool _isFraction;
    /// <summary>
    /// Index of the leftmost numerator placeholder of a fraction.
    /// </summary>
    private int _numeratorStart;
    /// <summary>
    /// Index of the rightmost denominator placeholder.
    /// </summary>
    private int _denominatorEnd;
    /// <summary>
    /// Length of the denominator placeholder run, passed to Fraction2.Approximate as the digit
    /// limit.
    /// </summary>
    private int _denominatorDigits;
    private ConditionEvaluator _condition;
    private CultureProvider _cultureProvider;
    /// <summary>
    /// The default enum value means "not yet classified"; the FormatType getter fills it in on
    /// first use.
    /// </summary>
    private CellFormatType m_type;
    private bool _usesGrouping;
    /// <summary>
    /// Set when more than one decimal point occurs; it keeps the section out of the Number
    /// classification.
    /// </summary>
    private bool _hasExtraDecimalPoint;
    /// <summary>
    /// Copied from a culture token in first position; when set, both format methods skip the
    /// tokens.
    /// </summary>
    private bool _useSystemLongDate;

    /// <summary>
    /// Position of '.' in format.
    /// </summary>
    private int _decimalPointIndex = INT_NONE;

    /// <summary>
    /// Index of scientific token or -1.
    /// </summary>
    private int m_nIndexOfScientificToken = INT_NONE;

    /// <summary>
    /// Inclusive token-index bounds that FormatNumberValue uses to cut the list into integer,
    /// decimal, exponent and fraction ranges.
    /// </summary>
    private int _lastDigitIndex = INT_NONE;
    private int _fractionIndex = INT_NONE;
    private int _integerEnd = INT_NONE;
    private int _decimalEnd = INT_NONE;

    #endregion

    #region ctor

    private NumberFormatter3(NativeHandle parent, object owner) : base((ApplicationImplementation)parent, owner) { }

    public NumberFormatter3(NativeHandle parent, object owner, List<FormatToken2> tokens) : base((ApplicationImplementation)parent, owner)
    {
        if(tokens == null)
            throw new ArgumentNullException("tokens");

        // Copying keeps list edits made during analysis out of the caller's list.
        _tokens = new List<FormatToken2>(tokens);

        Analyze();
    }

    #endregion

    #region public methods

    /// <summary>
    /// Step order matters: ParseTokens fills the indices, FindLastDigitIndex needs the scientific
    /// index, MarkScaling starts after the last digit, and the FormatType check needs
    /// _hasExtraDecimalPoint.
    /// </summary>
    public void Analyze()
    {
        if (_isAnalyzed)
            return;

        ParseTokens();
        _lastDigitIndex = FindLastDigitIndex();
        // Scaling tokens directly after the last digit placeholder (or after the decimal point, if
        // that comes later) are activated.
        _hasScaling = MarkScaling(_lastDigitIndex + 1);

        if (FormatType == CellFormatType.Number)
        {
            _decimalPlaces = CountDecimalDigits();
            _integerDigits = CountIntegerDigits();
            PrepareFraction();
        }
        else if (FormatType == CellFormatType.DateTime)
        {
            MergeMilliseconds();
            _decimalPointIndex = INT_NONE;
            _isFraction = false;
        }
        else
        {
            _decimalPlaces = INT_NONE;
            _integerDigits = INT_NONE;
        }

        // By default both ranges run to the last token; the steps below narrow them.
        int count = TokenCount;
        _decimalEnd = count - 1;
        _integerEnd = count - 1;

        // A scientific token at index 0 is treated as absent by this > 0 test.
        if (m_nIndexOfScientificToken > 0)
        {
            _decimalEnd = m_nIndexOfScientificToken - 1;
            _integerEnd = _decimalEnd;
        }
        else if (_isFraction)
        {
            // For Number sections this recomputes the same fraction bounds that were already set
            // above.
            PrepareFraction();
            _integerEnd = _numeratorStart - 1;
        }

        // The decimal point overrides the integer end; e.g. tokens 0 . 0 0 give _integerEnd 0 and
        // _decimalEnd 3.
        if (_decimalPointIndex > 0)
            _integerEnd = _decimalPointIndex - 1;

        if (FormatType == CellFormatType.Number)
            _usesGrouping = HasGroupSeparator();

        _isAnalyzed = true;

        if (_tokens.Count > 0)
        {
            CultureProvider culture = _tokens[0] as CultureProvider;
            if (culture != null)
                _useSystemLongDate = culture.UsesSystemLongDate;
        }
    }

    /// <summary>
    /// Searches backwards (wrapping around) for the hour token that belongs to the token at the index.
    /// </summary>
    public HourFormatter FindTimeToken(int index)
    {
        // Starts one token before index and wraps from 0 to the end; returns null after coming
        // back to index itself. E.g. with 4 tokens and index 1 it checks 2, then 0, 3, 2, 1.
        int i = index;
        while (true)
        {
            i--;
            if (i < 0)
                i += TokenCount;

            FormatToken2 token = this[i];
            if (token.TokenType == TokenType.Hour)
                return (HourFormatter)token;

            if (i == index)
                return null;
        }
    }

    /// <summary>
    /// Handles the number.
    /// </summary>
    public string FormatNumber(double value)
    {
        // Formats with hidden parts suppressed.
        return this.FormatNumberValue(value, false);
    }

    /// <summary>
    /// Handles the string.
    /// </summary>
    public string FormatText(string text)
    {
        // Formats with hidden parts suppressed.
        return this.FormatTextValue(text, false);
    }

    public string FormatNumberValue(double value, bool showHidden)
    {
        Analyze();
        // Scaling is applied first, then ×100 for each percent token.
        ApplyPercentAndScaling(ref value, showHidden);

        // The value is treated as an OLE Automation date and rendered with the system long date
        // pattern.
        if (_useSystemLongDate)
            return DateTime.FromOADate(value).ToLongDateString();

        int count = TokenCount;
        double fraction = 0d;

        // Decimal exponent and mantissa; e.g. 1234.5 gives exponent 3 and mantissa 1.2345. For 0
        // both are 0.
        double exponent = value != 0d ? Math.Floor(Math.Log10(Math.Abs(value))) : value;
        double mantissa = value / Math.Pow(10d, exponent);

        // Shifts the mantissa so its integer part has _integerDigits digits; e.g. with 2 integer
        // digits, 1234.5 becomes mantissa 12.345 and exponent 2.
        if (m_nIndexOfScientificToken > 0)
        {
            int shift = _integerDigits - 1;
            mantissa *= Math.Pow(10d, shift);
            exponent -= shift;
            value = mantissa;
        }

        // The sign is taken before rounding, so a carry cannot change it.
        bool isNegative = value < 0d;

        // Turns the decimal part into an integer count of units in the last shown place. E.g.
        // 2.996 with 2 places gives 99.6, which rounds to 100 ≥ 100, so the decimal becomes 0 and
        // the integer part carries to 3 (or -3 for -2.996).
        if (m_type == CellFormatType.Number && !_isFraction)
        {
            value = SplitFraction(value, out fraction);
            double scale = Math.Pow(10d, _decimalPlaces);
            fraction *= scale;
            fraction = RoundHalfAwayFromZero(fraction);

            if (fraction >= scale)
            {
                fraction -= scale;
                if (isNegative)
                    value--;
                else
                    value++;
            }
        }

        // Drops the minus sign when nothing nonzero is shown; e.g. -0.001 with 2 places prints
        // without a sign.
        if (value == 0d)
            isNegative &= fraction > 0d;

        // The integer part is rendered right to left, so digits are taken from the lowest order
        // up, with grouping and the sign placed at the leftmost placeholder.
        string result = FormatRange(value, showHidden, 0, _integerEnd, false, _usesGrouping, isNegative);

        // The decimal range starts at the point itself and receives the already-scaled integer
        // decimal digits.
        if (_decimalPointIndex > 0)
            result += FormatRange(fraction, showHidden, _decimalPointIndex, _decimalEnd, false);

        if (m_nIndexOfScientificToken > 0)
        {
            // The exponent range takes its sign from the exponent, not from the mantissa.
            result += FormatRange(exponent, showHidden, _decimalEnd + 1, count - 1, false, false, exponent < 0d);
            return result;
        }

        if (!_isFraction)
            return result;

        // When placeholders come before the numerator (a mixed fraction such as "# ?/?"), only the
        // remainder goes into the fraction; otherwise the whole value is written as one fraction.
        fraction = value;
        if (HasPlaceholder(0, _integerEnd))
        {
            double whole = value > 0d ? Math.Floor(value) : Math.Ceiling(value);
            fraction = Math.Abs(value - whole);
        }

        // A zero fraction leaves out the numerator, the denominator and any trailing tokens.
        if (fraction == 0d)
            return result;

        Fraction2 approximation = Fraction2.Approximate(fraction, _denominatorDigits);
        long numerator = (long)approximation.Numerator;
        long denominator = (long)approximation.Denominator;

        // The numerator range runs up to and including the slash token, the denominator range from
        // after the slash to its last placeholder, and the remaining tokens are rendered with
        // value 0.
        result += FormatRange(numerator, showHidden, _integerEnd + 1, _fractionIndex, false);
        result += FormatRange(denominator, showHidden, _fractionIndex + 1, _denominatorEnd, false);
        result += FormatRange(0d, showHidden, _denominatorEnd + 1, count - 1, false);

        return result;
    }

    public string FormatTextValue(string text, bool showHidden)
    {
        Analyze();

        // Sections that are not Text or General return the input unchanged.
        if (m_type != CellFormatType.Text && m_type != CellFormatType.General)
            return text;

        if (_useSystemLongDate)
            return text;

        int count = _tokens.Count;
        string result = string.Empty;

        if (count > 1)
        {
            StringBuilder builder = new StringBuilder();
            // Inserting at the front while walking backwards keeps the tokens' order; each token
            // receives the whole text.
            for (int i = count - 1; i >= 0; i--)
            {
                builder.Insert(0, _tokens[i].ApplyFormat(text, showHidden));
            }
            result = builder.ToString();
        }
        else if (count == 1)
        {
            result = _tokens[0].ApplyFormat(text, showHidden);
        }

        return result;
    }

    public bool EvaluateCondition(double value)
    {
        // Without a condition token the result is always false.
        if (HasCondition)
            return _condition.Evaluate(value);
        return false;
    }

    /// <summary>
    /// Truncates toward zero, then moves one unit away from zero when the remainder is at least
    /// just under one half. The tolerance absorbs binary error: 2.675*100 is 267.49999999999997,
    /// whose remainder 0.49999999999997 passes, giving 268. -2.5 gives -3, and 0 stays 0.
    /// </summary>
    internal static double RoundHalfAwayFromZero(double value)
    {
        bool isPositive = value >= 0d;
        double result = isPositive ? Math.Floor(value) : Math.Ceiling(value);
        int sign = Math.Sign(value);
        double difference = isPositive ? value - result : result - value;

        if (difference >= 0.49999999999995)
            result += sign;

        return result;
    }

    public object CloneWithParent(object parent)
    {
        // The shallow copy shares the analysis results (indices, type, flags); the tokens are then
        // cloned one by one.
        NumberFormatter3 clone = (NumberFormatter3)MemberwiseClone();
        clone.SetParent(parent);
        clone._tokens = new List<FormatToken2>(_tokens.Count);

        for (int i = 0, count = _tokens.Count; i < count; i++)
        {
            FormatToken2 token = (FormatToken2)_tokens[i].Clone();
            clone._tokens.Add(token);

            TokenType type = token.TokenType;
            if (type == TokenType.Condition)
                clone._condition = (ConditionEvaluator)token;
            else if (type == TokenType.Culture)
                clone._cultureProvider = (CultureProvider)token;
        }

        return clone;
    }

    internal void ReleaseTokens()
    {
        // Afterwards _tokens is null, so the indexer, TokenCount and both format methods can no
        // longer be used.
        _tokens.Clear();
        _tokens = null;
        Dispose();
    }

    #endregion

    #region properties

    public FormatToken2 this[int index]
    {
        get
        {
            if (index < 0 || index > TokenCount - 1)
                throw new ArgumentOutOfRangeException(CellsColor.b("", 0), CellsColor.b("", 0));
            return _tokens[index];
        }
    }

    public int TokenCount
    {
        get { return _tokens.Count; }
    }

    public bool HasCondition
    {
        get { return _condition != null; }
    }

    public CellFormatType FormatType
    {
        get
        {
            // Classification runs lazily on first read.
            if (m_type == default(CellFormatType))
                DetermineFormatType();
            return m_type;
        }
    }

    public CultureInfo Culture
    {
        get
        {
            // Falls back to the current culture when no culture token exists.
            if (_cultureProvider == null)
                return CultureInfo.CurrentCulture;
            return _cultureProvider.Culture;
        }
    }

    public bool IsFractional
    {
        get { return _isFraction; }
    }

    public bool HasDecimal
    {
        // True exactly when a scientific token was found.
        get { return m_nIndexOfScientificToken >= 0; }
    }

    public bool UsesGrouping
    {
        get { return _usesGrouping; }
    }

    public int DecimalPlaces
    {
        get { return _decimalPlaces; }
    }

    internal bool ContainsDateTokens
    {
        get
        {
            // Returns true only for DateTime sections that contain no Day, Month or Year token.
            if (FormatType != CellFormatType.DateTime)
                return false;

            bool result = true;
            foreach (FormatToken2 token in _tokens)
            {
                if (Array.IndexOf(DateTokenTypes, token.TokenType) >= 0)
                {
                    result = false;
                    break;
                }
            }
            return result;
        }
    }

    #endregion

    #region private methods

    /// <summary>
    /// A separator counts only when placeholders sit directly on both sides within the integer
    /// range, as in "#,##0".
    /// </summary>
    private bool HasGroupSeparator()
    {
        for (int i = 0; i <= _integerEnd - 1; i++)
        {
            if (this[i].TokenType == TokenType.ThousandsSeparator
                && this[i - 1] is PlaceholderToken
                && this[i + 1] is PlaceholderToken)
                return true;
        }
        return false;
    }

    /// <summary>
    /// Counts and validates tokens.
    /// </summary>
    private void ParseTokens()
    {
        // The first digit placeholder is marked as leading; FormatPlaceholder prints all remaining
        // high-order digits there.
        bool firstDigitFound = false;
        _hasExtraDecimalPoint = false;

        for (int i = 0, count = TokenCount; i < count; i++)
        {
            FormatToken2 token = this[i];
            TokenType type = token.TokenType;

            // ResolveMinute may replace the token in _tokens, so the switch below must not see it.
            if (type == TokenType.Minute)
            {
                ResolveMinute(i);
                continue;
            }

            switch (type)
            {
                case TokenType.AmPm:
                    {
                        // Switches the nearest preceding hour token (searching with wrap-around)
                        // to 12-hour mode.
                        HourFormatter hour = FindTimeToken(i);
                        if (hour != null)
                            hour.IsTwelveHour = true;
                        break;
                    }
                case TokenType.Condition:
                    // A second condition token makes the section invalid.
                    if (_condition != null)
                        throw new FormatException(CellsColor.b("", 10));
                    _condition = (ConditionEvaluator)token;
                    break;
                case TokenType.SignificantDigit:
                case TokenType.InsignificantDigit:
                case TokenType.PlaceReservedDigit:
                    {
                        PlaceholderToken placeholder = (PlaceholderToken)token;
                        if (!firstDigitFound)
                        {
                            placeholder.IsLeadingDigit = true;
                            firstDigitFound = true;
                        }
                        break;
                    }
                case TokenType.Scientific:
                    // SetIndex throws on a second scientific token.
                    SetIndex(ref m_nIndexOfScientificToken, i);
                    break;
                case TokenType.DecimalPoint:
                    // A second decimal point does not throw; it only blocks the Number
                    // classification.
                    if (_decimalPointIndex >= 0)
                        _hasExtraDecimalPoint = true;
                    else
                        SetIndex(ref _decimalPointIndex, i);
                    break;
                case TokenType.Fraction:
                    // A second slash turns fraction mode off but keeps the first slash index.
                    if (_fractionIndex >= 0)
                    {
                        _isFraction = false;
                    }
                    else
                    {
                        _fractionIndex = i;
                        _isFraction = true;
                    }
                    break;
                case TokenType.Culture:
                    if (_cultureProvider != null)
                        throw new FormatException(CellsColor.b("", 10));
                    _cultureProvider = (CultureProvider)token;
                    break;
            }
        }

        MarkDecimalDigits();
    }

    /// <summary>
    /// Flags every placeholder after the first decimal point that is also a FlagToken, including
    /// any placeholders after a scientific token.
    /// </summary>
    private void MarkDecimalDigits()
    {
        if (_decimalPointIndex < 0)
            return;

        for (int i = TokenCount - 1; i > _decimalPointIndex; i--)
        {
            if (!(_tokens[i] is PlaceholderToken))
                continue;

            FlagToken flag = _tokens[i] as FlagToken;
            if (flag != null)
                flag.IsDecimalDigit = true;
        }
    }

    /// <summary>
    /// Throws FormatException if the index was already recorded, so that token may occur only once.
    /// </summary>
    private void SetIndex(ref int field, int index)
    {
        if (field >= 0)
            throw new FormatException();
        field = index;
    }

    /// <summary>
    /// Variant without grouping and without a sign.
    /// </summary>
    private string FormatRange(double value, bool showHidden, int start, int end, bool forward)
    {
        return this.FormatRange(value, showHidden, start, end, forward, false, false);
    }

    /// <summary>
    /// Helper method that parses a part of format.
    /// </summary>
    private string FormatRange(double value, bool showHidden, int start, int end, bool forward,
        bool grouping, bool isNegative)
    {
        // With forward false the walk goes from end down to start and inserts each piece at the
        // front, so the output keeps token order while digits consume the value from the lowest
        // order up.
        StringBuilder builder = new StringBuilder();
        int step = forward ? 1 : -1;
        int first = forward ? start : end;
        int last = forward ? end : start;
        int digitCount = 0;
        CultureInfo culture = Culture;
        int signPosition = -1;
        double originalValue = value;

        for (int index = first; IsWithin(last, forward, index); index += step)
        {
            FormatToken2 token = _tokens[index];
            PlaceholderToken placeholder = token as PlaceholderToken;

            if (placeholder != null)
            {
                // Placeholders get the value as it was before any digits were consumed.
                placeholder.OriginalValue = originalValue;
                digitCount = FormatPlaceholder(placeholder, index, first, ref value, digitCount, builder,
                    forward, showHidden, grouping);

                if (!forward)
                {
                    // Records the length of the output from the current placeholder to the end;
                    // after the backward walk this belongs to the leftmost placeholder.
                    signPosition = builder.Length;
                }
                else if (isNegative)
                {
                    // In a forward walk the sign is written after the first placeholder's text.
                    Append(builder, forward, CellsColor.b("", 12));
                    isNegative = false;
                }
            }
            else
            {
                // Other tokens get a copy of the original value, so they cannot change the running
                // value.
                double tokenValue = originalValue;
                string text = token.ApplyFormat(ref tokenValue, showHidden, culture, this);
                if (text != null)
                    Append(builder, forward, text);
            }
        }

        // Inserts the sign where the leftmost placeholder's output begins; e.g. a literal "$"
        // before "#0" with -5 gives "$-5".
        if (signPosition >= 0 && isNegative)
            builder.Insert(builder.Length - signPosition, CellsColor.b("", 12));

        return builder.ToString();
    }

    /// <summary>
    /// A non-leading placeholder emits one piece. A leading placeholder keeps calling ApplyFormat,
    /// which updates value by reference, until value drops below 1. It runs at least once, so zero
    /// still prints.
    /// </summary>
    private int FormatPlaceholder(PlaceholderToken placeholder, int index, int first, ref double value,
        int digitCount, StringBuilder builder, bool forward, bool showHidden, bool grouping)
    {
        if (placeholder == null)
            throw new ArgumentNullException(CellsColor.b("", 0));

        CultureInfo culture = Culture;
        string text;

        if (!placeholder.IsLeadingDigit)
        {
            text = placeholder.ApplyFormat(ref value, showHidden, culture, this);
            return AppendDigits(index, first, digitCount, text, builder, forward, grouping);
        }

        bool isNegative = value < 0d;
        // The sign is removed during the digit loop and restored afterwards.
        value = Math.Abs(value);

        do
        {
            text = placeholder.ApplyFormat(ref value, showHidden, culture, this);
            digitCount = AppendDigits(index, first, digitCount, text, builder, forward, grouping);
        }
        while (value >= 1d);

        if (isNegative)
            value = -value;

        return digitCount;
    }

    /// <summary>
    /// Counts emitted pieces. With grouping, a group separator from the current culture (not the
    /// Culture property) goes before every fourth piece, and the count restarts at 1. E.g. 1234567
    /// walked backwards gives 7, 6, 5, then ",4" and so on, producing 1,234,567.
    /// </summary>
    private int AppendDigits(int index, int first, int digitCount, string text, StringBuilder builder,
        bool forward, bool grouping)
    {
        if (text == null)
            throw new ArgumentNullException(CellsColor.b("", 7));

        digitCount++;

        if (grouping && text.Length > 0 && index != first && digitCount == 4)
        {
            Append(builder, forward, CultureInfo.CurrentCulture.NumberFormat.NumberGroupSeparator);
            digitCount = 1;
        }

        Append(builder, forward, text);
        return digitCount;
    }

    /// <summary>
    /// Forward output appends; backward output prepends.
    /// </summary>
    private void Append(StringBuilder builder, bool forward, string text)
    {
        if (builder == null)
            throw new ArgumentNullException(CellsColor.b("", 16));
        if (text == null)
            throw new ArgumentNullException(CellsColor.b("", 16));

        if (forward)
            builder.Append(text);
        else
            builder.Insert(0, text);
    }

    /// <summary>
    /// Inclusive bound check in either direction.
    /// </summary>
    private bool IsWithin(int limit, bool forward, int index)
    {
        if (!forward)
            return index >= limit;
        return index <= limit;
    }

    /// <summary>
    /// Searches backwards from just before the scientific token (or from the last token) and
    /// returns -1 if no placeholder exists. It also marks the first placeholder at or after the
    /// scientific token as leading, so the exponent prints all its digits.
    /// </summary>
    private int FindLastDigitIndex()
    {
        int lastDigit = -1;
        int count = TokenCount;
        int end = m_nIndexOfScientificToken > 0 ? m_nIndexOfScientificToken - 1 : count - 1;

        for (int i = end; i >= 0; i--)
        {
            if (this[i] is PlaceholderToken)
            {
                lastDigit = i;
                break;
            }
        }

        if (m_nIndexOfScientificToken > 0)
        {
            for (int i = m_nIndexOfScientificToken; i < count; i++)
            {
                PlaceholderToken placeholder = this[i] as PlaceholderToken;
                if (placeholder != null)
                {
                    placeholder.IsLeadingDigit = true;
                    break;
                }
            }
        }

        return lastDigit;
    }

    /// <summary>
    /// Starts at the later of the decimal point and the given index and activates each ScalingToken
    /// in the unbroken run there. E.g. with the last digit at 2 and scaling tokens at 3 and 4, both
    /// are activated. The result tells whether the first token was a scaling token.
    /// </summary>
    private bool MarkScaling(int start)
    {
        start = Math.Max(_decimalPointIndex, start);
        start = Math.Max(0, start);
        int count = TokenCount;

        if (start >= count)
            return false;

        ScalingToken scaling = _tokens[start] as ScalingToken;
        bool found = scaling != null;

        while (scaling != null)
        {
            scaling.IsActive = true;
            start++;
            if (start >= count)
                break;
            scaling = _tokens[start] as ScalingToken;
        }

        return found;
    }

    private void ApplyScaling(ref double value, bool showHidden)
    {
        if (!_hasScaling)
            return;

        // Applies each activated scaling token in turn and stops at the first token that is not a
        // scaling token.
        for (int i = _lastDigitIndex + 1, count = TokenCount; i < count; i++)
        {
            ScalingToken scaling = _tokens[i] as ScalingToken;
            if (scaling == null)
                return;
            value = scaling.Scale(value);
        }
    }

    private void ApplyPercentAndScaling(ref double value, bool showHidden)
    {
        ApplyScaling(ref value, showHidden);

        for (int i = 0, count = TokenCount; i < count; i++)
        {
            // Each percent token multiplies again, so two percent tokens give ×10000.
            if (this[i].TokenType == TokenType.Percent)
                value = value * 100d;
        }
    }

    private int CountDecimalDigits()
    {
        // A decimal point at index 0 or no decimal point gives 0 decimal places.
        if (_decimalPointIndex <= 0)
            return 0;
        return CountPlaceholders(_decimalPointIndex, _lastDigitIndex);
    }

    private int CountIntegerDigits()
    {
        // Counts placeholders from index 0 through the decimal point, or the scientific token, or
        // the last token, inclusive.
        int end = TokenCount - 1;
        if (_decimalPointIndex > 0)
            end = _decimalPointIndex;
        else if (m_nIndexOfScientificToken > 0)
            end = m_nIndexOfScientificToken;
        return CountPlaceholders(0, end);
    }

    /// <summary>
    /// Counts PlaceholderToken entries in the inclusive range from start to end.
    /// </summary>
    private int CountPlaceholders(int start, int end)
    {
        int count = TokenCount;

        if (start < 0 || start > count)
            throw new ArgumentOutOfRangeException(CellsColor.b("", 13), CellsColor.b("", 13));
        if (end < 0 || end > count)
            throw new ArgumentOutOfRangeException(CellsColor.b("", 13), CellsColor.b("", 13));

        int result = 0;
        for (int i = start; i <= end; i++)
        {
            if (_tokens[i] is PlaceholderToken)
                result++;
        }
        return result;
    }

    private void PrepareFraction()
    {
        if (!_isFraction)
            return;

        // E.g. for tokens # space ? ? / ? ? ? the slash is at 4, the numerator starts at 2, the
        // denominator ends at 7, and the denominator run 5..7 gives 3 digits.
        _numeratorStart = FindDigitRunEnd(_fractionIndex, false);
        _denominatorEnd = FindDigitRunEnd(_fractionIndex, true);
        _denominatorDigits = _denominatorEnd - FindDigitRunEnd(_denominatorEnd, false) + 1;

        if (FormatType != CellFormatType.Number)
            return;

        // A Number fraction needs a numerator placeholder.
        if (_numeratorStart < 0)
            throw new ArgumentException(CellsColor.b("", 10));

        PlaceholderToken placeholder = (PlaceholderToken)_tokens[_numeratorStart];
        // Marking the numerator leading makes it print the whole numerator value.
        placeholder.IsLeadingDigit = true;
    }

    /// <summary>
    /// Finds the first run of digit placeholders from the start in the given direction and returns its far end, or -1.
    /// </summary>
    private int FindDigitRunEnd(int start, bool forward)
    {
        // Skips non-placeholders until a placeholder is found, then moves through the placeholder
        // run and returns its last index in the search direction.
        int step = forward ? 1 : -1;
        int index = start;
        int count = TokenCount;
        bool found = false;

        while (index >= 0 && index < count)
        {
            if (_tokens[index] is PlaceholderToken)
            {
                found = true;
                break;
            }
            index += step;
        }

        if (!found)
            return -1;

        index += step;
        while (index >= 0 && index < count && _tokens[index] is PlaceholderToken)
            index += step;

        return index - step;
    }

    /// <summary>
    /// Clamps the bounds and checks the half-open range from start up to, but not including, end.
    /// </summary>
    private bool HasPlaceholder(int start, int end)
    {
        int count = TokenCount;
        start = Math.Max(start, 0);
        end = Math.Min(end, count - 1);

        for (int i = start; i < end; i++)
        {
            if (_tokens[i] is PlaceholderToken)
                return true;
        }
        return false;
    }

    private void DetermineFormatType()
    {
        // Stays Unknown when no set matches.
        m_type = CellFormatType.Unknown;

        for (int i = 0; i < FormatTypeTable.Length; i += 2)
        {
            TokenType[] allowed = (TokenType[])FormatTypeTable[i];
            CellFormatType type = (CellFormatType)FormatTypeTable[i + 1];

            if (type == CellFormatType.Number && _hasExtraDecimalPoint)
                continue;

            if (ContainsOnly(allowed))
            {
                m_type = type;
                return;
            }
        }
    }

    /// <summary>
    /// True only when every token's type is in the set; an empty token list matches the first set.
    /// </summary>
    private bool ContainsOnly(TokenType[] allowed)
    {
        if (allowed == null)
            throw new ArgumentNullException(CellsColor.b("", 5));

        for (int i = 0, count = TokenCount; i < count; i++)
        {
            if (!ContainsType(allowed, this[i].TokenType))
                return false;
        }
        return true;
    }

    /// <summary>
    /// Binary search in a sorted array of token types.
    /// </summary>
    private static bool ContainsType(TokenType[] types, TokenType type)
    {
        if (types == null)
            throw new ArgumentNullException(CellsColor.b("", 12));

        // Requires the array to be in ascending order. low and high move to middle without ±1, the
        // loop stops when they meet or cannot move, and both ends are then checked. E.g. searching
        // C in [A,B,C] ends with low 1 and high 2, and types[2] matches.
        int low = 0;
        int high = types.Length - 1;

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
    /// Turns a minute token into a month token unless an hour precedes it or a second follows it.
    /// </summary>
    private void ResolveMinute(int index)
    {
        FormatToken2 token = this[index];
        if (token.TokenType != TokenType.Minute)
            throw new ArgumentException(CellsColor.b("", 17));

        bool isMinute;
        // An hour before the token (with no minute in between) or a second after it (before any
        // minute, hour or date token) keeps it a minute; e.g. "h:mm" and "mm:ss" stay minutes,
        // while "yyyy mm dd" is replaced.
        if (FindToken(index - 1, HourSearchStops, false, TokenType.Hour, TokenType.Hour24) != -1)
            isMinute = true;
        else
            isMinute = FindToken(index + 1, SecondSearchStops, true, TokenType.Second, TokenType.SecondTotal) != -1;

        if (isMinute)
            return;

        // The replacement takes over the minute token's format text.
        DateFormatToken month = new DateFormatToken();
        month.Format = token.Format;
        _tokens[index] = month;
    }

    /// <summary>
    /// Returns the index of the first target found before any stop type, or -1; stop types are
    /// checked before targets.
    /// </summary>
    private int FindToken(int start, TokenType[] stops, bool forward, params TokenType[] targets)
    {
        int count = TokenCount;
        int step = forward ? 1 : -1;

        while (start >= 0 && start < count)
        {
            TokenType type = this[start].TokenType;

            if (Array.IndexOf(stops, type) != -1)
                return -1;

            if (Array.IndexOf(targets, type) != -1)
                return start;

            start += step;
        }

        return -1;
    }

    /// <summary>
    /// Replaces digits after a decimal point in a time format with a millisecond token.
    /// </summary>
    private void MergeMilliseconds()
    {
        bool nothingMerged = true;
        int count = TokenCount;
        int i = 0;

        while (i < count)
        {
            // E.g. tokens ss . 0 0 become ss plus one millisecond token with format "00", and
            // count drops by 2. A decimal point with no digits after it stays as it is.
            if (this[i].TokenType == TokenType.DecimalPoint)
            {
                int pointIndex = i;
                string digits = string.Empty;
                i++;

                while (i < count && Array.IndexOf(MillisecondDigitTypes, this[i].TokenType) != -1)
                {
                    digits += this[i].Format;
                    i++;
                }

                if (i != pointIndex + 1)
                {
                    MillisecondFormatToken milliseconds = new MillisecondFormatToken();
                    milliseconds.Format = digits;
                    int length = i - pointIndex;
                    _tokens.RemoveRange(pointIndex, length);
                    _tokens.Insert(pointIndex, milliseconds);
                    count -= length - 1;
                    nothingMerged = false;
                }
            }

            i++;
        }

        if (nothingMerged)
            return;

        // Once any milliseconds are merged, rounding is turned off on every Second token.
        for (int j = 0; j < count; j++)
        {
            FormatToken2 token = this[j];
            if (token.TokenType == TokenType.Second)
                ((ToggleToken)token).RoundSeconds = false;
        }
    }

    /// <summary>
    /// Returns the integer part with the value's sign and the fractional part as a positive number.
    /// The fraction is rounded to a digit count taken from string lengths to remove binary noise.
    /// E.g. 2.35 has length 4, its integer string "2" has length 1, so digits is 4 and
    /// 0.35000000000000009 becomes 0.35. ToString uses the current culture.
    /// </summary>
    private static double SplitFraction(double value, out double fraction)
    {
        bool isPositive = value > 0d;
        int length = value.ToString().Length;

        double whole = isPositive ? Math.Floor(value) : Math.Ceiling(value);
        fraction = Math.Abs(value - whole);
        double integerPart = Math.Abs(value) - fraction;
        int digits = length - integerPart.ToString().Length + 1;

        // The rounding is skipped when the digit count reaches the full length or 15.
        if (digits < length && digits < 15)
            fraction = Math.Round(fraction, digits);

        if (isPositive)
            return integerPart;
        return -integerPart;
    }

    #endregion
}

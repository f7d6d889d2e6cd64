/*
 * Converts a culture-formatted numeric string into a double and, at the same time, builds a format
 * pattern that records how the input was written. ParseValue first trims leading spaces, a minus
 * sign, an opening bracket and a currency symbol, then trims trailing spaces, a closing bracket
 * and a currency or percent symbol, using the text measurer to recognise symbols and separators.
 * It then reads integer digits with group separators, an optional fraction and an optional
 * exponent handled by ParseExponent, and writes placeholders into a shared StringBuilder as it
 * goes. The value and the pattern are left in a reused Annotation, which GetValueBuffer and
 * GetFormatString read after the call.
 */
using System;
using System.Text;
using System.Globalization;

internal class NumberParser : NumberParserBase
{
    private CultureInfo _info;
    private LocaleFormatInfo _data;
    private ExportSettings2 _dataBegs;
    /// <summary>
    /// Recognises currency, percent, decimal and group symbols; it comes from the settings' Host,
    /// or from a DigitScanner built from the culture and locale data when Host is null.
    /// </summary>
    private ITextMeasurer _table;
    /// <summary>
    /// The buffer and the annotation below are reused and cleared at the start of each ParseValue,
    /// so each call overwrites the previous call's pattern and result.
    /// </summary>
    private StringBuilder sb = new StringBuilder(50);
    private Annotation number = new Annotation();

    internal NumberParser( CultureInfo culture, LocaleFormatInfo data, ExportSettings2 dataBegs )
    {
        _info = culture;
        _data = data;
        _dataBegs = dataBegs;
        _table = dataBegs.Host;
        if (_table == null)
        {
            _table = new DigitScanner(culture, data);
        }
    }

    internal CultureInfo Culture
    {
        get{return _info;}
    }

    /// <summary>
    /// Returns the parsed value as a boxed double, or null when the text is empty or does not fit
    /// the accepted layout.
    /// </summary>
    public object ParseValue( string strValue )
    {
        sb.Length = 0;
        number.Reset();

        if (strValue == null || strValue == "")
            return null;

        char[] chars = strValue.ToCharArray();

        int left = 0;
        int right = chars.Length;
        bool negative = false;
        bool inBrackets = false;

        int digitLength;

        // leading spaces, sign, opening bracket and currency symbol
        while (left < right)
        {
            char first = chars[left];
            // Leading spaces are kept in the pattern.
            if (first == ' ')
            {
                sb.Append(' ');
                left++;
            }
            else if (first == '(')
            {
                // A bracket marks a negative value; it is rejected after a minus sign or a second
                // bracket, or when the settings disable brackets.
                if (inBrackets || negative || !_dataBegs.IsEnabled)
                    return null;
                inBrackets = true;
                sb.Append('(');
                left++;
            }
            else if (first == '-')
            {
                if (inBrackets || negative)
                    return null;
                // The minus sign only sets the flag and is not written into the pattern.
                negative = true;
                left++;
            }
            else
            {
                // Only one currency symbol is accepted; once one is recorded, any other character
                // ends the leading scan.
                if (number.GetText() != null)
                    break;
                digitLength = _table.MatchCurrencySymbol(chars, left, false);
                if (digitLength <= 0)
                    break;
                // A symbol that reaches the end of the text leaves no digits, so the input is
                // rejected.
                if (left + digitLength >= chars.Length)
                    return null;
                number.SetText(new string(chars, left, digitLength));
                sb.Append(chars, left, digitLength);
                left += digitLength;
            }
        }

        // trailing spaces, closing bracket, currency and percent symbols
        bool closed = false;
        int percentEnd = -1;
        // Walks backwards; nothing is appended to the pattern here because the whole trimmed
        // suffix is copied into it after the digits.
        while (right > left)
        {
            char last = chars[right - 1];
            if (last == ' ')
            {
                right--;
            }
            else if (last == ')')
            {
                if (!inBrackets || closed)
                    return null;
                closed = true;
                right--;
            }
            else
            {
                // At most one trailing currency or percent symbol is taken, and a leading currency
                // symbol blocks both kinds.
                if (percentEnd > -1 || number.GetText() != null)
                    break;
                digitLength = _table.MatchCurrencySymbol(chars, right - 1, true);
                if (digitLength > 0)
                {
                    right -= digitLength;
                    if (right <= left)
                        return null;
                    number.SetText(new string(chars, right, digitLength));
                    continue;
                }
                digitLength = _table.MatchPercentSymbol(chars, right - 1, true);
                if (digitLength <= 0)
                    break;
                // percentEnd is the index just past the percent symbol, so that the value can
                // later be divided by 100 and the symbol located in the suffix.
                percentEnd = right;
                right -= digitLength;
                if (right <= left)
                    return null;
                number.SetHint(new string(chars, right, digitLength));
            }
        }

        if (left >= right)
            return null;

        // formatStart marks where the numeric part of the pattern begins, after any prefix of
        // spaces, bracket or currency symbol.
        int formatStart = sb.Length;
        bool leadingZero = chars[left] == '0';
        // Each leading zero becomes a '0' placeholder; for "007" the pattern is "00" here and the
        // 7 adds a third. A lone "0" only advances left and leaves the value at 0.
        if (leadingZero && ++left < right)
        {
            sb.Append('0');
            while (chars[left] == '0')
            {
                sb.Append('0');
                left++;
                if (left == right)
                    break;
            }
        }

        double value = 0d;
        bool exponent = false;

        if (left < right)
        {
            int groupPos = -1;

            // integer part
            while (true)
            {
                char current = chars[left];
                if (current >= '0' && current <= '9')
                {
                    value = value * 10d + (current - '0');
                    // A number that starts with zero keeps its written width, because each integer
                    // digit outside a group adds a '0'.
                    if (leadingZero && groupPos < 0)
                        sb.Append('0');
                    left++;
                    if (left < right)
                        continue;
                    break;
                }

                digitLength = _table.MatchSeparatorChar(chars, left);
                if (digitLength > 0)
                {
                    if (groupPos > -1)
                    {
                        // A group separator must be followed by exactly three digits, so the next
                        // separator must lie 4 positions after the previous one.
                        if (left - groupPos != 4)
                            return null;
                        groupPos = -1;
                    }
                    left += digitLength;
                    // With no numeric pattern yet, "0." is written only if there is a prefix or
                    // suffix, the separator ends the text, or no nonzero integer digit was read;
                    // ".5" gives "0." here and "0.#" at the end.
                    if (sb.Length > formatStart)
                    {
                        sb.Append('.');
                    }
                    else if (formatStart > 0 || right < chars.Length || left == right || (!leadingZero && value < 0.1))
                    {
                        sb.Append("0.");
                    }
                    break;
                }

                // Any other character before a nonzero digit (no leading zero and a value still
                // below 0.1) cannot start a number.
                if (!leadingZero && value < 0.1)
                    return null;

                digitLength = _table.MatchAltSeparatorChar(chars, left);
                if (digitLength > 0)
                {
                    if (groupPos >= 0)
                    {
                        if (left - groupPos != 4)
                            return null;
                        if (leadingZero)
                            sb.Append("");
                    }
                    else
                    {
                        // Keeps a single '#' before the ',' of the first group separator.
                        if (!leadingZero && (sb.Length < 1 || sb[sb.Length - 1] != '#'))
                            sb.Append('#');
                        sb.Append(',');
                        if (leadingZero)
                        {
                            sb.Append("");
                        }
                        else
                        {
                            sb.Append("");
                        }
                    }
                    groupPos = left;
                    left += digitLength;
                    if (left < right)
                        continue;
                    break;
                }

                if (groupPos > -1)
                {
                    if (left - groupPos != 4)
                        return null;
                    groupPos = -1;
                }
                // Any remaining character must start an exponent, which consumes the rest of the
                // number, so left jumps to right.
                if (current != 'E' && current != 'e')
                    return null;
                if (sb.Length == formatStart)
                    sb.Append("");
                value = ParseExponent(chars, left, right, value);
                // ParseExponent empties sb to signal a bad exponent, so an empty buffer means
                // rejection.
                if (sb.Length == 0)
                    return null;
                exponent = true;
                left = right;
                break;
            }

            // Covers a group that runs to the end of the digits: in "1,234" the separator is at 1
            // and the end at 5, a distance of 4.
            if (groupPos > -1 && left - groupPos != 4)
                return null;

            if (left < right)
            {
                // fractional part
                int fractionStart = left;
                double fraction = 0d;
                while (true)
                {
                    char current = chars[left];
                    if (current >= '0' && current <= '9')
                    {
                        fraction = fraction * 10d + (current - '0');
                        left++;
                        if (left < right)
                            continue;
                        // The fraction digits are read as an integer and scaled once: "1.25" adds
                        // 25 / 10^2 to 1.
                        value += fraction / Math.Pow(10d, (left - fractionStart));
                        if (sb.Length > 0 || chars[left - 1] == '0')
                        {
                            if (sb.Length == formatStart)
                                sb.Append("");
                            // All fraction placeholders are '0' when the last digit is 0 and '#'
                            // otherwise; "$1.25" ends with the pattern "$0.##".
                            char digitPlaceholder = chars[left - 1] == '0' ? '0' : '#';
                            for (int count = left - fractionStart; count > 0; count--)
                                sb.Append(digitPlaceholder);
                        }
                        break;
                    }

                    // Rejects a separator followed directly by a non-digit when no integer digits
                    // were read.
                    if (!leadingZero && value < 0.1 && left == fractionStart)
                        return null;
                    if (current != 'E' && current != 'e')
                        return null;
                    if (sb.Length == formatStart)
                        sb.Append("");
                    char placeholder = chars[left - 1] == '0' ? '0' : '#';
                    for (int remaining = left - fractionStart; remaining > 0; remaining--)
                        sb.Append(placeholder);
                    value += fraction / Math.Pow(10d, (left - fractionStart));
                    value = ParseExponent(chars, left, right, value);
                    if (sb.Length == 0)
                        return null;
                    exponent = true;
                    left = right;
                    break;
                }
            }
            else if (!leadingZero && !exponent && value < 0.1)
            {
                return null;
            }
        }

        // The trimmed suffix is appended to the pattern as written, spaces and bracket included.
        if (right < chars.Length)
        {
            if (sb.Length == formatStart)
                sb.Append('0');
            left = right;
            right = chars.Length;
            if (percentEnd > -1)
            {
                value /= 100d;
                // With an exponent, the suffix copy stops before the percent symbol, and any text
                // after the symbol is appended separately.
                if (exponent)
                    right = percentEnd - number.GetHint().Length;
            }
            while (left < right)
            {
                sb.Append(chars[left]);
                left++;
            }
            if (right < chars.Length && percentEnd < chars.Length)
            {
                left = percentEnd;
                right = chars.Length;
                while (left < right)
                {
                    sb.Append(chars[left]);
                    left++;
                }
            }
        }

        if (sb.Length > 0)
        {
            if (sb.Length == formatStart)
                sb.Append('0');
            number.SetLabel(sb.ToString());
            if (inBrackets)
            {
                // For bracketed input the label becomes the pattern with commas and dots removed,
                // followed by the locale's decimal separator and then the original pattern.
                sb.Replace(",", "");
                sb.Replace(".", "");
                sb.Append(_data.DecimalSeparator());
                sb.Append(number.GetLabel());
                number.SetLabel(sb.ToString());
            }
        }

        if (negative || inBrackets)
        {
            // A minus sign and a bracket can't both be present, because each one rejects the
            // other.
            value = -value;
        }

        number.Assign(ValueKind8.Number, value);
        return value;
    }

    /// <summary>
    /// Exposes the annotation filled by the most recent ParseValue call.
    /// </summary>
    internal Annotation GetValueBuffer()
    {
        return number;
    }

    /// <summary>
    /// Reads the exponent whose 'E' is at left and returns value scaled by it. For an exponent that
    /// is empty, only a sign, non-numeric or too large, it clears sb and returns value unscaled,
    /// which callers treat as failure.
    /// </summary>
    private double ParseExponent( char[] chars, int left, int right, double value )
    {
        sb.Append("");
        left++;
        if (left == right)
        {
            sb.Length = 0;
            return value;
        }

        bool isZero = value == 0d;
        bool negative = false;
        char sign = chars[left];
        if (sign == '+' || sign == '-')
        {
            negative = sign == '-';
            left++;
            if (left == right)
            {
                sb.Length = 0;
                return value;
            }
        }

        bool leadingZero = chars[left] == '0';
        int exponent = 0;
        int maxExponent = -1;
        int magnitude = 0;
        while (left < right)
        {
            char current = chars[left];
            if (current < '0' || current > '9')
            {
                sb.Length = 0;
                return value;
            }
            // An exponent that starts with zero adds one '0' per exponent digit.
            if (leadingZero)
                sb.Append('0');
            exponent = exponent * 10 + (current - '0');
            // The limit is set on the first digit from the mantissa's decimal magnitude, which
            // keeps the result inside double range: 12.5 has magnitude 1, allowing at most E306
            // and E-310.
            if (maxExponent < 0)
            {
                if (isZero)
                {
                    maxExponent = negative ? 307 : 309;
                }
                else
                {
                    magnitude = (int)Math.Floor(Math.Log10(value));
                    maxExponent = negative ? 309 + magnitude : 307 - magnitude;
                }
            }
            if (exponent > maxExponent)
            {
                sb.Length = 0;
                return value;
            }
            left++;
        }

        if (!leadingZero)
            sb.Append("");

        if (isZero)
            return value;

        // Math.Pow would overflow to infinity beyond 10^308 and lose precision below 10^-308, so
        // the mantissa is normalised first: 0.05 with E308 becomes 5 * 10^306.
        if (!negative)
        {
            if (exponent > 307)
                return value / Math.Pow(10d, (double)magnitude) * Math.Pow(10d, (double)(magnitude + exponent));
        }
        else if (exponent > 309)
        {
            return value / Math.Pow(10d, (double)magnitude) * Math.Pow(10d, (double)(magnitude - exponent));
        }

        return value * Math.Pow(10d, (negative ? -exponent : exponent));
    }

    /// <summary>
    /// Returns the label from the most recent ParseValue call, which is set only when that call
    /// built a non-empty pattern.
    /// </summary>
    public string GetFormatString()
    {
        return number.GetLabel();
    }
}

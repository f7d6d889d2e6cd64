/*
 * Handles the exponent side of a scientific number format. The parse method walks the pattern,
 * writes the exponent part into the builder, and sets hasExponent, digitLimit and lastIndex.
 * SplitSegments then marks the separator and exponent segments of a character array. When
 * hasExponent is set and no sign follows E, it inserts a '+'. The rounding method rounds a value's
 * mantissa using digitLimit. Both of those methods read fields that the parse method sets, so they
 * see the values from the most recent parse.
 */
using System;

internal partial class ScientificNumberFormatter : AbstractPatternParser
{
    internal ScientificNumberFormatter(ColorTagParser parser, string pattern) : base(parser, pattern)
    {
    }

    /// <summary>
    /// Strips the sign and divides by 10^floor(log10) to get a mantissa, rounds it with RoundAway
    /// at digitLimit, then scales back and restores the sign. Example: 12345 gives exponent 4, so
    /// 1.2345 is rounded and the result is multiplied by 10000.
    /// </summary>
    protected override double __n5feceb66ffc86f38d952786c(double value)
    {
        bool neg = false;
        if (value < 0)
        {
            neg = true;
            value = -value;
        }
        // Zero has to return early because Log10(0) is negative infinity, which gives no usable
        // exponent.
        if (value == 0.0)
        {
            return 0.0;
        }
        int exp = (int)Math.Floor(Math.Log10(value));
        double pow10 = Math.Pow(10, exp);
        value /= pow10;
        // The tiny addition lifts a mantissa that sits just below a rounding midpoint because of
        // binary representation error, so it rounds the way its decimal form suggests.
        value += 5e-15;
        value = DoubleUtil.RoundAway(value, digitLimit);
        value *= pow10;
        if (neg)
        {
            return -value;
        }
        return value;
    }

    /// <summary>
    /// Stops at the first 'e' or 'E'. Index 1 of numBegin and numEnd records the last
    /// GroupingSeparator before that point with width 1, and index 2 records the exponent start.
    /// Example with hasExponent set: "1.23E5" becomes "1.23E+5", with numBegin[2]=4, numEnd[2]=2
    /// and numBegin[3]=7.
    /// </summary>
    protected override char[] SplitSegments(char[] chars, int[] numBegin, int[] numEnd)
    {
        numBegin[1] = -1;
        int i;
        for (i = 0; i < chars.Length; ++i)
        {
            if (chars[i] == GroupingSeparator())
            {
                numBegin[1] = i;
                numEnd[1] = 1;
            }
            else if (chars[i] == 'e' || chars[i] == 'E')
            {
                break;
            }
        }
        // With no E, both segments are placed empty at the end of the array and the characters are
        // returned unchanged.
        if (i >= chars.Length)
        {
            if (numBegin[1] < 0)
            {
                numBegin[1] = chars.Length;
                numEnd[1] = 0;
            }
            numBegin[2] = chars.Length;
            numEnd[2] = 0;
            return chars;
        }
        if (numBegin[1] < 0)
        {
            numBegin[1] = i;
            numEnd[1] = 0;
        }
        numBegin[2] = i;
        // When E is the final character, numEnd[2] keeps whatever value the caller put there.
        if (i + 1 >= chars.Length)
        {
            return chars;
        }
        if (chars[i + 1] == '-' || chars[i + 1] == '+')
        {
            numEnd[2] = 2;
            return chars;
        }
        // hasExponent is false after the parse method consumed a '-' sign. In that case only E
        // itself is counted and no '+' is added.
        if (!hasExponent)
        {
            numEnd[2] = 1;
            return chars;
        }
        // Adds a plus sign to the string.
        char[] temp = new char[chars.Length + 1];
        Array.Copy(chars, 0, temp, 0, i + 1);
        temp[i + 1] = '+';
        Array.Copy(chars, i + 1, temp, i + 2, chars.Length - i - 1);
        // We've added a character.
        chars = temp;
        numEnd[2] = 2;
        // numBegin[3] gets the grown length, so the callers' arrays need at least four slots on
        // this path.
        numBegin[3] = chars.Length;
        return chars;
    }

    /// <summary>
    /// The first loop copies literal characters until the first E. The second loop turns the
    /// exponent digits into builder output. Afterwards the unneeded '#' placeholders are trimmed.
    /// </summary>
    protected override void __n5feceb66ffc86f38d952786c(char[] _chars, int _index, int _endIndex, ExcelWriter built)
    {
        bool sawZero = false;
        bool sawExponent = false;
        bool signPending = false;

        // Resets the shared fields before parsing, so that SplitSegments and the rounding method
        // work from this pattern's settings.
        hasExponent = true;
        digitLimit = ErrorReporter.lel();
        ErrorReporter.lej(-1);
        ErrorReporter.leo(-1);

        while (_index < _endIndex && !sawExponent)
        {
            char c = _chars[_index];
            if (c != 'E' && c != 'e')
            {
                _index = ParseLiteral(_chars, _index, _endIndex, built);
                continue;
            }
            // While lep() is non-negative, an E is written to gly() as a plain character instead
            // of starting an exponent.
            if (ErrorReporter.lep() >= 0)
            {
                built.gly().Append(c);
                _index++;
                continue;
            }
            if (ErrorReporter.lem() >= 0)
            {
                lastIndex = ErrorReporter.lem();
                built.glx(false, ErrorReporter.lem() + 1);
            }
            else
            {
                // With no recorded position, glx is called twice with the current glz() length
                // before the E is written.
                lastIndex = built.glz().Length;
                built.glx(true, lastIndex);
                built.glx(true, lastIndex);
            }
            ErrorReporter.leo(built.glz().Length);
            built.glz().Append('E');
            sawZero = false;
            signPending = true;
            sawExponent = true;
            _index++;
        }

        while (_index < _endIndex)
        {
            char c = _chars[_index];
            switch (c)
            {
                // Once any '0' has been seen in the exponent, later '#' placeholders are written
                // as '0'. So "E0#" produces "E00" in glz().
                case '#':
                    {
                        built.glw();
                        built.glz().Append(sawZero ? '0' : '#');
                        _index++;
                        break;
                    }
                case '0':
                    {
                        built.glw();
                        sawZero = true;
                        built.glz().Append('0');
                        _index++;
                        break;
                    }
                case '?':
                    {
                        built.glx(false);
                        built.glw();
                        built.glz().Append(sawZero ? '0' : '#');
                        _index++;
                        break;
                    }
                // Only the first '+' or '-' after the E is consumed as the exponent sign. Any
                // later one goes through ParseLiteral.
                case '+':
                    {
                        if (signPending)
                        {
                            signPending = false;
                            _index++;
                        }
                        else
                        {
                            _index = ParseLiteral(_chars, _index, _endIndex, built);
                        }
                        break;
                    }
                case '-':
                    {
                        if (signPending)
                        {
                            signPending = false;
                            // A '-' sign clears hasExponent, so SplitSegments will not insert a
                            // '+' into the output.
                            hasExponent = false;
                            _index++;
                        }
                        else
                        {
                            _index = ParseLiteral(_chars, _index, _endIndex, built);
                        }
                        break;
                    }
                // A '.' writes the separator to gly() and consumes the rest of the pattern. '#'
                // characters are skipped and everything else goes through gmj.
                case '.':
                    {
                        built.gly().Append(GroupingSeparator());
                        _index++;
                        while (_index < _endIndex)
                        {
                            if (_chars[_index] == '#')
                            {
                                _index++;
                            }
                            else
                            {
                                _index = gmj(_chars, _index, _endIndex, built.gly());
                            }
                        }
                        break;
                    }
                default:
                    _index = ParseLiteral(_chars, _index, _endIndex, built);
                    break;
            }
        }

        built.glx(true, built.glz().Length);
        // Walks backwards so that each Remove leaves the indices still to be visited unchanged.
        // Every '#' above the lep() position is dropped.
        for (int i = built.glz().Length - 1; i > ErrorReporter.lep(); --i)
        {
            if (built.glz()[i] == '#')
            {
                built.glz().Remove(i, 1);
            }
        }
        // If nothing is left after the lep() position, a single '0' is appended. For example,
        // "E##" with lep() at the E ends as "E0".
        if (ErrorReporter.lep() + 1 == built.glz().Length)
        {
            built.glz().Append('0');
        }
    }
}

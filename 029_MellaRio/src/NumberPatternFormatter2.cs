/// <summary>
/// Formats numbers in scientific notation from a pattern. ParsePattern splits the pattern at its
/// first 'E' or 'e', rewrites the exponent digits and sets allowPlusSign and digitCount.
/// ProcessText reads allowPlusSign to decide whether to insert a '+' after the exponent marker, and
/// it records where the decimal separator and exponent sit. The rounding override uses digitCount
/// to round the mantissa before it is scaled back.
/// </summary>
internal class NumberPatternFormatter2 : NumberPatternFormatter {
    internal NumberPatternFormatter2(ColorParser colorParser, string pattern) : base(colorParser, pattern) {
    }
    protected override double __n5feceb66ffc86f38d952786c(double value) {
        // Zero returns early because Log10(0) is negative infinity, which cannot give a usable
        // exponent.
        if (value == 0d) {
            return 0d;
        }
        bool negative = false;
        if (value < 0d) {
            negative = true;
            value = -value;
        }
        // Normalises the magnitude to a mantissa in [1, 10). For example, -0.0456 becomes 0.0456,
        // the exponent is floor(-1.34) = -2 and the scale is 0.01, so the mantissa is 4.56.
        int exponent = (int)System.Math.Floor(System.Math.Log10(value));
        double scale = System.Math.Pow(10d, (double)exponent);
        value /= scale;
        // A tiny positive offset is added before rounding, so a mantissa stored just below a
        // halfway point rounds like the halfway value.
        value += 5e-15;
        value = NumberHelper.RoundHalfAwayFromZero(value, digitCount);
        value *= scale;
        if (negative) {
            return -value;
        }
        return value;
    }
    /// <summary>
    /// Slot 1 gets the decimal position (kind 1 for a real separator, 0 when it falls at the
    /// exponent or the end), and slot 2 gets the exponent position. Its kind is 0 for none, 1 for
    /// no sign and 2 for a sign. Only the first 'e' or 'E' is examined.
    /// </summary>
    protected override char[] ProcessText(char[] pattern, int[] positions, int[] kinds) {
        positions[1] = -1;
        int index = 0;
        while (index < pattern.Length) {
            if (pattern[index] == GetDecimalSeparator()) {
                positions[1] = index;
                kinds[1] = 1;
                index++;
                continue;
            }
            if (pattern[index] != 'e' && pattern[index] != 'E') {
                index++;
                continue;
            }
            if (positions[1] < 0) {
                positions[1] = index;
                kinds[1] = 0;
            }
            positions[2] = index;
            if (index + 1 >= pattern.Length) {
                return pattern;
            }
            if (pattern[index + 1] == '-' || pattern[index + 1] == '+') {
                kinds[2] = 2;
                return pattern;
            }
            if (!allowPlusSign) {
                kinds[2] = 1;
                return pattern;
            }
            // Inserts an explicit '+' after the marker. For example, "0.00E00" with '.' gives
            // positions 1 and 4, then becomes "0.00E+00", and positions[3] is set to 8.
            char[] widened = new char[pattern.Length + 1];
            System.Array.Copy(pattern, 0, widened, 0, index + 1);
            widened[index + 1] = '+';
            System.Array.Copy(pattern, index + 1, widened, index + 2, pattern.Length - index - 1);
            pattern = widened;
            kinds[2] = 2;
            positions[3] = pattern.Length;
            return pattern;
        }
        // With no exponent, both the decimal and exponent positions fall at the end of the
        // pattern.
        if (positions[1] < 0) {
            positions[1] = pattern.Length;
            kinds[1] = 0;
        }
        positions[2] = pattern.Length;
        kinds[2] = 0;
        return pattern;
    }
    /// <summary>
    /// Characters before the first exponent marker are copied as literals. Any later 'E' or 'e'
    /// goes to the input buffer as plain text.
    /// </summary>
    protected override void ParsePattern(char[] pattern, int start, int end, SegmentBuilder builder) {
        bool zeroSeen = false, signPending = false;
        allowPlusSign = true;
        digitCount = settings.GetDigitCount();
        settings.SetDecimalPosition(-1);
        settings.SetExponentPosition(-1);
        while (start < end) {
            char current = pattern[start];
            if (current != 'E' && current != 'e') {
                start = AppendLiteral(pattern, start, end, builder);
                continue;
            }
            if (settings.GetExponentPosition() >= 0) {
                builder.InputBuffer().Append(pattern[start]);
                start++;
                continue;
            }
            // The integer part ends at a recorded decimal position; otherwise it ends at the
            // current output length.
            if (settings.GetDecimalPosition() >= 0) {
                integerEnd = settings.GetDecimalPosition();
                builder.CloseGroup(false, settings.GetDecimalPosition() + 1);
            } else {
                integerEnd = builder.OutputBuffer().Length;
                builder.CloseGroup(true, integerEnd);
                builder.CloseGroup(true, integerEnd);
            }
            settings.SetExponentPosition(builder.OutputBuffer().Length);
            builder.OutputBuffer().Append('E');
            zeroSeen = false;
            // Only the first '+' or '-' in the exponent section is treated as the sign and
            // dropped. A leading '-' turns off the inserted '+' in ProcessText.
            signPending = true;
            start++;
            while (start < end) {
                char symbol = pattern[start];
                switch (symbol) {
                case '#':
                    builder.FlushSegment();
                    // A '#' or '?' after a '0' is written as '0', so the exponent digits are
                    // padded from the first zero onward.
                    builder.OutputBuffer().Append(zeroSeen ? '0' : '#');
                    start++;
                    break;
                case '?':
                    builder.AddBoundary(false);
                    builder.FlushSegment();
                    builder.OutputBuffer().Append(zeroSeen ? '0' : '#');
                    start++;
                    break;
                case '0':
                    builder.FlushSegment();
                    zeroSeen = true;
                    builder.OutputBuffer().Append('0');
                    start++;
                    break;
                // After '.', the rest of the pattern goes to the input buffer and every '#' is
                // discarded.
                case '.':
                    builder.InputBuffer().Append(GetDecimalSeparator());
                    start++;
                    while (start < end) {
                        if (pattern[start] == '#') {
                            start++;
                        } else {
                            start = ParseToken(pattern, start, end, builder.InputBuffer());
                        }
                    }
                    break;
                case '+':
                    if (signPending) {
                        signPending = false;
                        start++;
                    } else {
                        start = AppendLiteral(pattern, start, end, builder);
                    }
                    break;
                case '-':
                    if (signPending) {
                        signPending = false;
                        allowPlusSign = false;
                        start++;
                    } else {
                        start = AppendLiteral(pattern, start, end, builder);
                    }
                    break;
                default:
                    start = AppendLiteral(pattern, start, end, builder);
                    break;
                }
            }
        }
        builder.CloseGroup(true, builder.OutputBuffer().Length);
        // Removes any '#' left after the exponent marker. For example, "0E#0#" is written as
        // "0E#00" and ends as "0E00", while "0E##" becomes "0E" and then "0E0" below.
        int position = builder.OutputBuffer().Length - 1;
        while (settings.GetExponentPosition() >= 0 && position > settings.GetExponentPosition()) {
            if (builder.OutputBuffer()[position] == '#') {
                builder.OutputBuffer().Remove(position, 1);
            }
            position--;
        }
        if (settings.GetExponentPosition() >= 0 && settings.GetExponentPosition() + 1 == builder.OutputBuffer().Length) {
            builder.OutputBuffer().Append('0');
        }
    }
}

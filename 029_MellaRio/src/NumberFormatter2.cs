/// <summary>
/// Formats numbers in scientific notation. ParseTokens walks a format section, records the
/// mantissa's decimal count, writes the E and its exponent placeholders into the writer, and leaves
/// in forceExponentSign whether a positive exponent should show '+'. AlignValue reads that flag
/// while locating the decimal point and the E in a pattern, inserting '+' after the E when needed.
/// __n5feceb66ffc86f38d952786c rounds a value so its normalized mantissa keeps significantDigits
/// decimals.
/// </summary>
class NumberFormatter2 : NumberSectionFormatter
{
    /// <summary>
    /// Cleared by ParseTokens when the exponent's sign is '-'; while true, AlignValue inserts '+'
    /// after an unsigned E.
    /// </summary>
    bool forceExponentSign;
    int significantDigits;
    int exponentIndex;

    internal NumberFormatter2(ColorTagParser parser, string format)
        : base(parser, format)
    {
    }

    protected override double __n5feceb66ffc86f38d952786c(double value)
    {
        bool negative = false;
        int exponent;
        double magnitude;
        // Zero returns at once, since Log10 of 0 is negative infinity; the sign is set aside
        // because Log10 of a negative number is NaN.
        if (value == 0)
        {
            return 0;
        }
        if (value < 0)
        {
            negative = true;
            value = -value;
        }
        // For 12345 with significantDigits 2: exponent 4, magnitude 10000, mantissa 1.2345 rounds
        // to 1.23, giving 12300.
        exponent = (int)System.Math.Floor(
            System.Math.Log10(value));
        magnitude = System.Math.Pow(10, exponent);
        value /= magnitude;
        // The small nudge lets a mantissa held just below a half-way point by binary
        // representation still round away from zero.
        value += 5E-15;
        value = NumericHelper.RoundAwayFromZero(value, significantDigits);
        value *= magnitude;
        if (negative)
        {
            return -value;
        }
        return value;
    }

    protected override char[] AlignValue(char[] format,
         int[] positions, int[] kinds)
    {
        // positions[1] ends at the last decimal-point marker before the E (kinds[1] 1) or, failing
        // that, at the first E (kinds[1] 0); positions[2] is the E.
        positions[1] = -1;
        for (int index = 0; index < format.Length; index++)
        {
            if (format[index] == LiteralChar)
            {
                positions[1] = index;
                kinds[1] = 1;
                continue;
            }

            if (format[index] != 'e' && format[index] != 'E')
                continue;

            if (positions[1] < 0)
            {
                positions[1] = index;
                kinds[1] = 0;
            }
            positions[2] = index;

            if (index + 1 >= format.Length)
                return format;

            if (format[index + 1] == '+' || format[index + 1] == '-')
            {
                kinds[2] = 2;
                return format;
            }

            if (!forceExponentSign)
            {
                kinds[2] = 1;
                return format;
            }

            // Otherwise a '+' is inserted after the E, so '0L00E00', with L the LiteralChar,
            // becomes '0L00E+00' and positions[3] the new length 8.
            char[] expanded = new char[format.Length + 1];

            System.Array.Copy(format, 0, expanded, 0, index + 1);

            expanded[index + 1] = '+';
            System.Array.Copy(
                format, index + 1, expanded, index + 2, format.Length - index - 1);

            format = expanded;
            kinds[2] = 2;
            positions[3] = format.Length;
            return format;
        }

        // Without an E, both positions point past the end of the pattern.
        if (positions[1] < 0)
        {
            positions[1] = format.Length;
            kinds[1] = 0;
        }
        positions[2] = format.Length;
        kinds[2] = 0;
        return format;
    }

    protected override void ParseTokens(
        char[] format, int start, int end, ChunkWriter writer)
    {
        bool useZero = false;
        bool expectSign = false;

        // Reset per section: a '-' sign after the E clears this, while a '+' or no sign leaves it
        // set.
        forceExponentSign = true;
        // The mantissa's decimal digit count fixes the rounding; the decimal point and the
        // exponent positions are found afresh below.
        significantDigits = state.GetLevel();
        // -1 marks both as unset; order later holds the index of the E in SourceText, which
        // separates mantissa from exponent.
        state.SetPriority(-1);
        state.SetOrder(-1);

        while (start < end)
        {
            char current = format[start];
            if (current != 'E' && current != 'e')
            {
                start = ConsumeToken(format, start, end, writer);
                continue;
            }

            // An E after the exponent has been placed is kept as literal text.
            if (state.GetOrder() >= 0)
            {
                writer.CurrentText.Append(format[start]);
                start++;
                continue;
            }

            // If a priority position was recorded before the E, the exponent part is anchored
            // there; otherwise it starts at the current end of SourceText.
            if (state.GetPriority() >= 0)
            {
                exponentIndex = state.GetPriority();
                writer.ResolveRecords(false, state.GetPriority() + 1);
            }
            else
            {
                exponentIndex = writer.SourceText.Length;
                writer.ResolveRecords(true, exponentIndex);
                writer.ResolveRecords(true, exponentIndex);
            }

            state.SetOrder(writer.SourceText.Length);
            writer.SourceText.Append('E');
            useZero = false;
            expectSign = true;
            start++;

            while (start < end)
            {
                char token = format[start];
                switch (token)
                {
                    case '#':
                        writer.FlushChunk();
                        writer.SourceText.Append(useZero ? '0' : '#');
                        start++;
                        break;
                    case '?':
                        writer.MarkBoundary(false);
                        writer.FlushChunk();
                        writer.SourceText.Append(useZero ? '0' : '#');
                        start++;
                        break;
                    case '0':
                        writer.FlushChunk();
                        useZero = true;
                        writer.SourceText.Append('0');
                        start++;
                        break;
                    // The first '+' or '-' seen in the exponent is taken as its sign and not
                    // copied; any later one goes to ConsumeToken.
                    case '+':
                        if (expectSign)
                        {
                            expectSign = false;
                            start++;
                        }
                        else
                        {
                            start = ConsumeToken(format, start, end, writer);
                        }
                        break;
                    case '-':
                        if (expectSign)
                        {
                            expectSign = false;
                            forceExponentSign = false;
                            start++;
                        }
                        else
                        {
                            start = ConsumeToken(format, start, end, writer);
                        }
                        break;
                    case '.':
                        // A '.' in the exponent ends digit parsing: it becomes the LiteralChar,
                        // later '#' are dropped and the rest of the section is copied as plain
                        // text.
                        writer.CurrentText.Append(LiteralChar);
                        start++;
                        while (start < end)
                        {
                            if (format[start] == '#')
                            {
                                start++;
                            }
                            else
                            {
                                start = AppendPlainText(format, start, end, writer.CurrentText);
                            }
                        }
                        break;
                    default:
                        start = ConsumeToken(format, start, end, writer);
                        break;
                }
            }
        }

        writer.ResolveRecords(true, writer.SourceText.Length);
        // Trailing '#' placeholders of the exponent are removed; if that leaves the E last, a '0'
        // is appended so at least one exponent digit is kept.
        for (int index = writer.SourceText.Length - 1;
            index > state.GetOrder(); index--)
        {
            // Walking backward keeps the indexes still to be visited valid after each Remove.
            if (writer.SourceText[index] == '#')
                writer.SourceText.Remove(index, 1);
        }
        if (state.GetOrder() + 1 == writer.SourceText.Length)
        {
            writer.SourceText.Append('0');
        }
    }
}

/*
 * Parses a fraction number format such as "# ?/?" or "0/16" into separate formatters for the whole
 * part, the numerator and the denominator, then renders a double as an optional whole number
 * followed by a fraction. Parse first scans a normalized copy of the format to find where the
 * whole-number digit group ends, where the slash sits, and whether '?' placeholders call for
 * padding. A second set of passes then builds one formatter per part and, for padded formats, a
 * "spaced" pattern used when the fraction vanishes. The fields Parse fills (positiveNode,
 * leftNode, suffixNode, targetNode, precision, indices, offsets) are read by the formatting
 * overload of __n5feceb66ffc86f38d952786c and by FindDenominator, so Parse has to run before any
 * formatting. A positive precision is a fixed denominator, while zero or a negative value means
 * the denominator is searched, limited by the count of denominator digits.
 */
using System;
using System.Collections;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

internal class NumberFormatSection : ScaledNumberParser {
    internal NumberFormatSection(ColorParser context, string format) : base(context, format) {
    }

    /// <summary>
    /// Set by Parse only when at least one non-simple part formatter reported positions.
    /// </summary>
    internal override int[] Positions {
        get { return indices; }
    }

    /// <summary>
    /// Works in two stages: a scan that only classifies the layout, then passes that copy
    /// characters into per-part pattern strings. All positions refer to the normalized copy from
    /// ParseSegments, which is why format, position and end are replaced before any scanning.
    /// </summary>
    protected override void Parse(char[] format, int position, int end) {
        StringBuilder buffer = new StringBuilder(end - position);
        ParseSegments(format, position, end, buffer);
        format = buffer.ToString().ToCharArray();
        position = 0;
        end = format.Length;
        buffer.Length = 0;
        // wholeEnd marks the end of a digit group that is followed by another group before the
        // slash, which makes it the whole-number part; -1 means the format is
        // numerator/denominator only. padded records '?' placeholders in the whole part or
        // numerator, and separated asks for the extra spaced pattern.
        int wholeEnd = -1;
        int slashIndex = -1;
        int lastDigit = -1;
        bool padded = false;
        bool separated = false;

        while (position < end)
        {
            char ch = format[position];
            if (ch == '#' || ch == '0')
            {
                // A digit after a gap closes the earlier group as the whole part: in "# #/#" the
                // first '#' sets lastDigit to 1, and the '#' at 2 makes wholeEnd 1. Any padding
                // seen so far belonged to that whole part and is cleared.
                if (lastDigit > 0 && lastDigit < position)
                {
                    wholeEnd = lastDigit;
                    padded = false;
                }
                position++;
                lastDigit = position;
            }
            else if (ch == '/')
            {
                slashIndex = position;
                // Without a whole part there is nothing to pad, so scanning stops at the slash.
                if (wholeEnd < 0)
                {
                    padded = false;
                    position = end;
                }
                else if (padded)
                {
                    separated = true;
                    position = end;
                }
                else
                {
                    // Otherwise the denominator decides. It counts as padding only if a '?'
                    // appears and no '#' or '0' comes before the first '?'. A digit 1-9 after
                    // digits belongs to a fixed denominator such as 16, and any other character
                    // after digits ends the scan.
                    position++;
                    lastDigit = -1;
                    bool onlyQuestion = true;
                    while (position < end)
                    {
                        char next = format[position];
                        if (next == '#' || next == '0')
                        {
                            position++;
                            lastDigit = position;
                            if (!separated)
                            {
                                onlyQuestion = false;
                            }
                        }
                        else if (next == '?')
                        {
                            separated = true;
                            position++;
                            lastDigit = position;
                        }
                        else if (lastDigit <= -1)
                        {
                            // Literals before the first denominator digit are skipped whole, so
                            // quoted text does not end the scan.
                            position = FormatParserBase.SkipQuotedSegment(format, position, end);
                        }
                        else if (format[position] > '0' && format[position] <= '9')
                        {
                            position++;
                            lastDigit = position;
                        }
                        else
                        {
                            position = end;
                        }
                    }
                    if (separated && onlyQuestion)
                    {
                        padded = true;
                    }
                }
            }
            else if (ch == '?')
            {
                // '?' closes an earlier group the same way '#' and '0' do, and also marks the
                // format as padded.
                if (lastDigit > 0 && lastDigit < position)
                {
                    wholeEnd = lastDigit;
                }
                padded = true;
                position++;
                lastDigit = position;
            }
            else
            {
                // Literals, quoted text and escapes between digit groups are stepped over as one
                // unit.
                position = FormatParserBase.SkipQuotedSegment(format, position, end);
            }
        }

        bool simple = true;
        bool hasZero = false;
        StringBuilder spaced = null;
        bool spacedSimple = true;
        ArrayList positions = new ArrayList();
        lastDigit = -1;
        position = 0;

        // Whole-part pass: copies the characters before wholeEnd into buffer, turning a '#' that
        // follows a '0' into '0', so "0#" keeps two required digits. simple stays true only while
        // the digits are contiguous and no '?', '_' or '*' appears.
        if (wholeEnd > -1)
        {
            buffer.Length = 0;
            while (position < wholeEnd)
            {
                char ch = format[position];
                if (ch == '?')
                {
                    buffer.Append('?');
                    simple = false;
                    lastDigit = position + 1;
                    position++;
                }
                else if (ch == '[')
                {
                    position = Context.ParseColorName(format, position, end, buffer, false);
                }
                else if (ch == '_' || ch == '*')
                {
                    simple = false;
                    buffer.Append(format[position]);
                    position++;
                    if (position < end)
                    {
                        buffer.Append(format[position]);
                        position++;
                    }
                }
                else if (ch == '#')
                {
                    if (lastDigit > -1 && lastDigit < position)
                    {
                        simple = false;
                    }
                    buffer.Append(hasZero ? '0' : '#');
                    lastDigit = position + 1;
                    position++;
                }
                else if (ch == '0')
                {
                    if (lastDigit > -1 && lastDigit < position)
                    {
                        simple = false;
                    }
                    hasZero = true;
                    buffer.Append('0');
                    lastDigit = position + 1;
                    position++;
                }
                else
                {
                    position = ParseToken(format, position, end, buffer);
                }
            }

            // spaced starts as a copy of the whole-part pattern with a trailing space. The
            // numerator and denominator passes extend it, and it is what FormatWholeNumber prints
            // when the fraction rounds away.
            if (separated)
            {
                spaced = new StringBuilder(format.Length);
                spaced.Append(buffer.ToString());
                if (!hasZero)
                {
                    spaced[wholeEnd - 1] = '0';
                }
                spaced.Append(' ');
                spacedSimple = simple;
            }
            else if (!hasZero)
            {
                buffer[wholeEnd - 1] = '0';
            }

            // A simple pattern goes to ExponentialFormatter. Otherwise CharTokenizer is used, and
            // its positions are merged into positions and also kept in offsets for
            // FormatWholeNumber.
            if (simple)
            {
                positiveNode = new ExponentialFormatter(Context, buffer.ToString());
            }
            else
            {
                CharTokenizer tokenizer = new CharTokenizer(Context, buffer.ToString());
                AddPositions(tokenizer.Positions, positions);
                positiveNode = tokenizer;
                offsets = tokenizer.Positions;
            }
        }

        // Numerator pass: runs from where the whole-part pass stopped up to the slash.
        simple = true;
        hasZero = false;
        buffer.Length = 0;
        lastDigit = -1;

        while (position < slashIndex)
        {
            char ch = format[position];
            if (ch == '?')
            {
                buffer.Append('?');
                simple = false;
                if (padded)
                {
                    spaced.Append(' ');
                }
                // lastDigit holds the buffer length after the '?', which is one past that
                // character's index.
                lastDigit = buffer.Length;
                position++;
            }
            else if (ch == '[')
            {
                position = Context.ParseColorName(format, position, end, buffer, false);
            }
            else if (ch == '_' || ch == '*')
            {
                simple = false;
                buffer.Append(format[position]);
                if (padded)
                {
                    spacedSimple = false;
                    spaced.Append(format[position]);
                }
                position++;
                if (position < end)
                {
                    buffer.Append(format[position]);
                    if (padded)
                    {
                        spaced.Append(format[position]);
                    }
                    position++;
                }
            }
            else if (ch == '#')
            {
                // An optional '#' before any '0' is dropped from the numerator pattern. lastDigit
                // = -buffer.Length - 2 remembers where it would have gone, so a '#' seen at buffer
                // length 0 stores -2.
                if (hasZero)
                {
                    buffer.Append('0');
                }
                else
                {
                    lastDigit = -buffer.Length - 2;
                }
                position++;
            }
            else if (ch == '0')
            {
                hasZero = true;
                buffer.Append('0');
                // In the spaced pattern a '0' becomes the string returned by
                // RecordTableEnumerator.b and makes that pattern non-simple.
                if (padded)
                {
                    spacedSimple = false;
                    spaced.Append(RecordTableEnumerator.b("\0", 2));
                }
                position++;
            }
            else
            {
                // Literals are mirrored into the spaced pattern by AppendPadding before ParseToken
                // consumes them.
                if (padded)
                {
                    spacedSimple = false;
                    AppendPadding(format, position, end, spaced);
                }
                position = ParseToken(format, position, end, buffer);
            }
        }

        // Guarantees one required numerator digit, using whichever placeholder came last. A
        // trailing '?' (lastDigit > 0) is replaced by '0'; otherwise a '0' is inserted where the
        // last dropped '#' was, and -2 decodes to index 0.
        if (!hasZero)
        {
            if (lastDigit > 0)
            {
                buffer[lastDigit - 1] = '0';
            }
            else if (lastDigit < -1)
            {
                buffer.Insert(-lastDigit - 2, '0');
            }
        }

        if (simple)
        {
            leftNode = new ExponentialFormatter(Context, buffer.ToString());
        }
        else
        {
            CharTokenizer tokenizer = new CharTokenizer(Context, buffer.ToString());
            AddPositions(tokenizer.Positions, positions);
            leftNode = tokenizer;
        }

        // Adds the RecordTableEnumerator.b string to the padded spaced pattern at the point of the
        // slash.
        if (padded)
        {
            spaced.Append(RecordTableEnumerator.b("\0", 2));
        }

        // Denominator pass: position++ steps over the slash. precision collects a fixed
        // denominator written in digits, and denominatorDigits counts placeholder digits.
        simple = true;
        hasZero = false;
        buffer.Length = 0;
        lastDigit = -1;
        precision = 0;
        int denominatorDigits = 0;
        position++;

        while (position < end)
        {
            char ch = format[position];
            if (ch == '?')
            {
                // A placeholder separated by a gap from the previous digit does not join the
                // denominator. It is replaced by the RecordTableEnumerator.b string and is not
                // counted.
                if (lastDigit > -1 && lastDigit < position)
                {
                    buffer.Append(RecordTableEnumerator.b("\0", 2));
                }
                else
                {
                    buffer.Append('?');
                    denominatorDigits++;
                    simple = false;
                    if (separated)
                    {
                        spaced.Append(' ');
                    }
                    lastDigit = position + 1;
                }
                position++;
            }
            else if (ch == '[')
            {
                position = Context.ParseColorName(format, position, end, buffer, false);
            }
            else if (ch == '_' || ch == '*')
            {
                simple = false;
                buffer.Append(format[position]);
                if (separated)
                {
                    spacedSimple = false;
                    spaced.Append(format[position]);
                }
                position++;
                if (position < end)
                {
                    buffer.Append(format[position]);
                    if (separated)
                    {
                        spaced.Append(format[position]);
                    }
                    position++;
                }
            }
            else if (ch == '#')
            {
                if (lastDigit > -1 && lastDigit < position)
                {
                    buffer.Append(RecordTableEnumerator.b("\0", 2));
                }
                else
                {
                    buffer.Append(hasZero ? '0' : '#');
                    denominatorDigits++;
                    lastDigit = position + 1;
                }
                position++;
            }
            else if (ch == '0')
            {
                if (lastDigit > -1 && lastDigit < position)
                {
                    buffer.Append(RecordTableEnumerator.b("\0", 2));
                }
                else
                {
                    hasZero = true;
                    buffer.Append('0');
                    denominatorDigits++;
                    // A '0' directly after a fixed denominator digit multiplies the denominator by
                    // ten: in "/100" the '1' sets 1, and the two zeros give 10 and then 100.
                    if (precision > 0)
                    {
                        precision *= 10;
                    }
                    lastDigit = position + 1;
                }
                if (separated)
                {
                    spacedSimple = false;
                    spaced.Append(RecordTableEnumerator.b("\0", 2));
                }
                position++;
            }
            else if ((lastDigit < 0 || lastDigit == position) && format[position] > '0' && format[position] <= '9')
            {
                if (precision > 0)
                {
                    precision = precision * 10 + (format[position] - '0');
                }
                else
                {
                    precision = format[position] - '0';
                }
                buffer.Append(format[position]);
                lastDigit = position + 1;
                position++;
            }
            else
            {
                // Trailing literals pad the spaced pattern only after a denominator digit has been
                // seen.
                if (separated && lastDigit > -1)
                {
                    spacedSimple = false;
                    AppendPadding(format, position, end, spaced);
                }
                position = ParseToken(format, position, end, buffer);
            }
        }

        // A fixed denominator is printed through MessageTemplate; otherwise the placeholder
        // pattern gets its own formatter. precision then becomes minus the digit count, so "??"
        // leaves -2, which FindDenominator turns into a search below 100.
        if (precision != 0)
        {
            suffixNode = new MessageTemplate(Context, buffer.ToString());
        }
        else
        {
            suffixNode = CreateDenominatorParser(simple, buffer, positions);
        }
        if (precision == 0)
        {
            precision = -denominatorDigits;
        }

        // The positions gathered from each non-simple part are copied into indices, which
        // formatting passes to the output.
        if (positions.Count > 0)
        {
            indices = new int[positions.Count];
            for (int i = 0; i < indices.Length; i++)
            {
                indices[i] = (int)positions[i];
            }
        }

        // targetNode formats a value whose fraction vanished: the spaced pattern when separated is
        // set, otherwise the plain whole-part formatter. If neither applies, it is not set here.
        if (separated)
        {
            if (spacedSimple)
            {
                targetNode = new ExponentialFormatter(Context, spaced.ToString());
            }
            else
            {
                CharTokenizer tokenizer = new CharTokenizer(Context, spaced.ToString());
                offsets = tokenizer.Positions;
                targetNode = tokenizer;
            }
        }
        else if (positiveNode != null)
        {
            targetNode = positiveNode;
        }
    }

    /// <summary>
    /// Mirrors one literal from the fraction into the spaced pattern as '_'-prefixed pairs, the
    /// same two-character form the passes use for '_'. Quoted text yields one pair per character up
    /// to the closing quote, and a backslash pairs '_' with the escaped character. The caller's
    /// ParseToken, not this method, advances the position.
    /// </summary>
    private void AppendPadding(char[] format, int position, int end, StringBuilder target)
    {
        char ch = format[position];
        if (ch == '"')
        {
            position++;
            while (position < end)
            {
                if (format[position] == '"')
                {
                    return;
                }
                target.Append('_');
                target.Append(format[position]);
                position++;
            }
        }
        else if (ch == '\\')
        {
            target.Append('_');
            position++;
            if (position < end)
            {
                target.Append(format[position]);
            }
        }
        else
        {
            target.Append('_');
            target.Append(format[position]);
        }
    }

    /// <summary>
    /// Builds the formatter for a placeholder denominator and empties buffer for reuse. Only the
    /// non-simple RoundingNumberFormatter contributes positions.
    /// </summary>
    private ScaledNumberParser CreateDenominatorParser(bool simple, StringBuilder buffer, ArrayList positions)
    {
        ScaledNumberParser result;
        if (simple)
        {
            result = new ExponentialFormatter(Context, buffer.ToString());
        }
        else
        {
            RoundingNumberFormatter formatter = new RoundingNumberFormatter(Context, buffer.ToString());
            AddPositions(formatter.Positions, positions);
            result = formatter;
        }
        buffer.Length = 0;
        return result;
    }

    /// <summary>
    /// Appends each value to positions in order; a null array adds nothing.
    /// </summary>
    private void AddPositions(int[] values, ArrayList positions)
    {
        if (values != null)
        {
            int i = 0;
            while (i < values.Length)
            {
                positions.Add(values[i]);
                i++;
            }
        }
    }

    /// <summary>
    /// Rounds a value to the nearest representable fraction while keeping its sign. With precision
    /// 4 and 0.3, 0.3*4+0.5 = 1.7 floors to 1, giving 0.25. A searched denominator is chosen from
    /// the fractional part only, and 0 returns 0 before any division.
    /// </summary>
    protected override double __n5feceb66ffc86f38d952786c(double value)
    {
        if (value == 0.0)
        {
            return 0.0;
        }
        bool negative = value < 0.0;
        if (negative)
        {
            value = -value;
        }
        int denominator;
        if (precision <= 0)
        {
            denominator = FindDenominator(value - Math.Floor(value));
        }
        else
        {
            denominator = precision;
        }
        value = Math.Floor(value * denominator + 0.5) / denominator;
        if (negative)
        {
            return -value;
        }
        return value;
    }

    /// <summary>
    /// Writes an optional whole part, the numerator, '/' and the denominator into output. When the
    /// format has a whole part, the value is split into floor and fraction, and a fraction that
    /// rounds to 0 or to a full unit is printed as a whole number through FormatWholeNumber.
    /// Without a whole part, the numerator carries the whole value, giving improper fractions such
    /// as 3/2 for 1.5.
    /// </summary>
    internal override void __n5feceb66ffc86f38d952786c(FormatContext context, double value, MarkedTextBuffer output)
    {
        StringBuilder text = new StringBuilder();
        bool negative = value < 0.0;
        if (negative)
        {
            value = -value;
        }
        double whole = Math.Floor(value);
        double numerator = 0.0;
        int denominator = 0;
        if (positiveNode != null)
        {
            value -= whole;
            if (value == 0.0)
            {
                FormatWholeNumber(context, negative ? -whole : whole, output, text);
                return;
            }
        }
        if (precision > 0)
        {
            numerator = value * precision;
            // Numerators of 32767.5 and above produce the overflow marker instead. Without a whole
            // part this limit includes the whole value, so 10000 with /4 gives 40000 and
            // overflows.
            if (numerator >= 32767.5)
            {
                output.StartWithChar(context.OverflowMarker());
                return;
            }
            if (positiveNode != null)
            {
                // With precision 8 and a fraction of 0.97, 7.76+0.5 rounds to 8, which equals
                // precision, so the whole part is raised by one.
                int rounded = (int)(numerator + 0.5);
                if (rounded == 0)
                {
                    FormatWholeNumber(context, negative ? -whole : whole, output, text);
                    return;
                }
                if (rounded == precision)
                {
                    FormatWholeNumber(context, negative ? -whole - 1.0 : whole + 1.0, output, text);
                    return;
                }
            }
            denominator = precision;
        }
        else
        {
            // Reached only without a whole part, because the other case already returned, so a
            // zero value prints as 0 over 1.
            if (value == 0.0)
            {
                numerator = 0.0;
                denominator = 1;
            }
            else
            {
                // With a whole part, value is already the fraction. Without one, only the
                // fractional part chooses the denominator, while the numerator still uses the full
                // value.
                denominator = FindDenominator(positiveNode != null ? value : value - whole);
                numerator = value * denominator;
            }
            // Without a whole part, a numerator that rounds to 0 keeps 0 over 1, and one equal to
            // the denominator becomes 1/1.
            int rounded = (int)(numerator + 0.5);
            if (rounded == 0)
            {
                if (positiveNode != null)
                {
                    FormatWholeNumber(context, negative ? -whole : whole, output, text);
                    return;
                }
                denominator = 1;
            }
            else if (rounded == denominator)
            {
                if (positiveNode != null)
                {
                    FormatWholeNumber(context, negative ? -whole - 1.0 : whole + 1.0, output, text);
                    return;
                }
                numerator = 1.0;
                denominator = 1;
            }
        }

        int length = 0;
        if (indices != null)
        {
            output.SetFlags(indices);
        }
        if (positiveNode != null)
        {
            // The sign goes before the whole part and is then cleared, so the numerator prints
            // unsigned; without a whole part, the numerator carries the sign.
            if (negative)
            {
                text.Append('-');
            }
            length = AppendPart(output, ((FormatParserBase)positiveNode).FormatValue(context, TypeCode.Double, whole), text, 0);
            negative = false;
        }
        length = AppendPart(output, ((FormatParserBase)leftNode).FormatValue(context, TypeCode.Double, negative ? -numerator : numerator), text, length);
        text.Append('/');
        // The denominator is formatted as an Int32, while the numerator is passed unrounded as a
        // double.
        if (suffixNode != null)
        {
            length = AppendPart(output, suffixNode.FormatValue(context, TypeCode.Int32, denominator), text, length);
        }
        output.SetKindAndChars(ValueKind6.Fraction, text.ToString().ToCharArray());
    }

    /// <summary>
    /// Prints only the whole number through targetNode, using the offsets saved from that pattern's
    /// tokenizer, and still marks the output kind as Fraction.
    /// </summary>
    private void FormatWholeNumber(FormatContext context, double value, MarkedTextBuffer output, StringBuilder text)
    {
        output.SetFlags(offsets);
        AppendPart(output, ((FormatParserBase)targetNode).FormatValue(context, TypeCode.Double, value), text, 0);
        output.SetKindAndChars(ValueKind6.Fraction, text.ToString().ToCharArray());
    }

    /// <summary>
    /// Searches candidates from 2 up to 10^digits - 1 for the one whose multiple of value lies
    /// closest to an integer; ties keep the smaller candidate because the comparison is strict. For
    /// 0.333 with one digit (limit 10), candidate 3 gives 0.999, a distance of 0.001, and wins. If
    /// the limit is 2 or less, the loop is skipped and 2 is returned.
    /// </summary>
    private int FindDenominator(double value)
    {
        int limit = (int)Math.Pow(10.0, -precision);
        int best = 2;
        double smallest = 1.0;
        for (int candidate = 2; candidate < limit; candidate++)
        {
            double error = value * candidate;
            error -= Math.Floor(error);
            if (error >= 0.5)
            {
                error = 1.0 - error;
            }
            if (error < smallest)
            {
                smallest = error;
                best = candidate;
            }
        }
        return best;
    }

    /// <summary>
    /// Passes the palette to the numerator and denominator formatters.
    /// </summary>
    public override void Accept(ColorPalette palette)
    {
        leftNode.Accept(palette);
        suffixNode.Accept(palette);
    }
}

/*
 * Parses a fraction number format such as "# ?/?" or "#/100" into separate formatters for the
 * whole number, the numerator and the denominator, and uses them to render a double as a mixed or
 * improper fraction. Parse normalizes the format and scans it once to find where the whole digits
 * end, where the slash is, and whether the numerator or denominator is padded with '?'. It then
 * builds each sub-formatter in turn over the same char array, carrying the read position forward.
 * A literal denominator is stored as a positive Denominator; otherwise Denominator holds the
 * negated placeholder count, which FindDenominator turns into a search limit. RoundValue and
 * Format both branch on that sign, and Format falls back to WriteWhole when the fraction rounds
 * away.
 */
using System;
using System.Collections;
using System.Text;

internal class NumberFormatParser : FormatPart
{
    internal NumberFormatParser(ColorTagParser A_0, string A_1) : base(A_0, A_1)
    {
    }

    /// <summary>
    /// Returns the column indexes collected from the NumericTextParser and RoundingFormatter
    /// sub-parts during Parse. Parse assigns it only when at least one of them reported indexes.
    /// </summary>
    internal override int[] GetIntValues()
    {
        return this.Indexes;
    }

    /// <summary>
    /// Works in four passes over the normalized format: a scan that locates the parts, then the
    /// whole part, the numerator up to the slash, and the denominator after it. The passes share
    /// start, buffer, last, plainDigits and hasZero, which are reset between passes, so their order
    /// cannot change.
    /// </summary>
    protected override void Parse(char[] format, int start, int end)
    {
        int textKey = 16;
        StringBuilder buffer = new StringBuilder(end - start);
        NormalizeFormat(format, start, end, buffer);
        // From here on, every index refers to the normalized copy, so start and end are reset to
        // cover it.
        format = buffer.ToString().ToCharArray();
        start = 0;
        end = format.Length;
        buffer.Length = 0;
        // wholeEnd is set only when a gap separates two digit groups. For "# ?/?" the scan gives
        // wholeEnd = 1, slashIndex = 3, and both padding flags true.
        int wholeEnd = -1;
        int slashIndex = -1;
        int last = -1;
        bool numeratorPadded = false;
        bool denominatorPadded = false;
        // This first scan only records positions and flags and emits nothing. last is one past the
        // latest placeholder, so last < start means non-digit text lies between two groups.
        while (start < end)
        {
            char c = format[start];
            if (c == '#' || c == '0')
            {
                if (last > 0 && last < start)
                {
                    wholeEnd = last;
                    numeratorPadded = false;
                }
                start++;
                last = start;
            }
            else if (c == '/')
            {
                slashIndex = start;
                // With no whole part before the slash, the format is an improper fraction and the
                // scan ends here.
                if (wholeEnd < 0)
                {
                    numeratorPadded = false;
                    start = end;
                }
                else if (numeratorPadded)
                {
                    denominatorPadded = true;
                    start = end;
                }
                else
                {
                    start++;
                    last = -1;
                    // leadingQuestion stays true only if no '#' or '0' comes before the first
                    // denominator '?'. In that case the numerator is also treated as padded.
                    bool leadingQuestion = true;
                    while (start < end)
                    {
                        char ch = format[start];
                        if (ch == '#' || ch == '0')
                        {
                            start++;
                            last = start;
                            if (!denominatorPadded)
                            {
                                leadingQuestion = false;
                            }
                        }
                        else if (ch == '?')
                        {
                            denominatorPadded = true;
                            start++;
                            last = start;
                        }
                        else if (last <= -1)
                        {
                            start = CellValueWriter.SkipToken(format, start, end);
                        }
                        else if (ch > '0' && ch <= '9')
                        {
                            start++;
                            last = start;
                        }
                        else
                        {
                            start = end;
                        }
                    }
                    if (denominatorPadded && leadingQuestion)
                    {
                        numeratorPadded = true;
                    }
                }
            }
            else if (c == '?')
            {
                if (last > 0 && last < start)
                {
                    wholeEnd = last;
                }
                numeratorPadded = true;
                start++;
                last = start;
            }
            else
            {
                start = CellValueWriter.SkipToken(format, start, end);
            }
        }

        // Second pass rebuilds the whole-number pattern. plainDigits stays true only for one
        // unbroken run of '#' and '0'. A '?', a fill or skip character, or a gap sends the pattern
        // to NumericTextParser instead of ScientificNumberFormatter2.
        bool plainDigits = true;
        bool hasZero = false;
        StringBuilder wholeOnly = null;
        bool wholeOnlyPlain = true;
        ArrayList indexes = new ArrayList();
        last = -1;
        start = 0;
        if (wholeEnd > -1)
        {
            buffer.Length = 0;
            while (start < wholeEnd)
            {
                char c = format[start];
                switch (c)
                {
                    case '#':
                        if (last > -1 && last < start)
                        {
                            plainDigits = false;
                        }
                        // A '#' that follows a '0' is written as '0', so every digit to the right
                        // of the first zero is required.
                        buffer.Append(hasZero ? '0' : '#');
                        last = start + 1;
                        start++;
                        break;
                    case '0':
                        if (last > -1 && last < start)
                        {
                            plainDigits = false;
                        }
                        hasZero = true;
                        buffer.Append('0');
                        last = start + 1;
                        start++;
                        break;
                    case '?':
                        buffer.Append('?');
                        plainDigits = false;
                        last = start + 1;
                        start++;
                        break;
                    // '*' and '_' take the next character as their argument, so both are copied
                    // together.
                    case '*':
                    case '_':
                        plainDigits = false;
                        buffer.Append(c);
                        start++;
                        if (start < end)
                        {
                            buffer.Append(format[start]);
                            start++;
                        }
                        break;
                    case '[':
                        start = this.Context.ParseColorTag(format, start, end, buffer, false);
                        break;
                    default:
                        start = ReadSegment(format, start, end, buffer);
                        break;
                }
            }
            // wholeOnly is the pattern used when the fraction vanishes: the whole digits, a space,
            // and later the fraction's characters turned into blanks so the result keeps its
            // width.
            if (denominatorPadded)
            {
                wholeOnly = new StringBuilder(format.Length);
                wholeOnly.Append(buffer.ToString());
                if (!hasZero)
                {
                    // With no '0', the character at wholeEnd - 1 becomes a required digit. When
                    // the denominator is padded, only the whole-only copy gets this change and the
                    // WholePart buffer keeps its '#'.
                    wholeOnly[wholeEnd - 1] = '0';
                }
                wholeOnly.Append(' ');
                wholeOnlyPlain = plainDigits;
            }
            else if (!hasZero)
            {
                buffer[wholeEnd - 1] = '0';
            }
            if (!plainDigits)
            {
                NumericTextParser wholeParser = new NumericTextParser(this.Context, buffer.ToString());
                this.AddIndexes(wholeParser.GetColumnIndexes(), indexes);
                this.WholePart = wholeParser;
                // WholeFlags lets WriteWhole flag the whole part's columns. A padded denominator
                // replaces it later with the whole-only pattern's indexes.
                this.WholeFlags = wholeParser.GetColumnIndexes();
            }
            else
            {
                this.WholePart = new ScientificNumberFormatter2(this.Context, buffer.ToString());
            }
        }

        // Third pass covers the numerator, from where the whole part ended (or 0) up to the slash.
        plainDigits = true;
        hasZero = false;
        buffer.Length = 0;
        last = -1;
        while (start < slashIndex)
        {
            char c = format[start];
            switch (c)
            {
                case '#':
                    // A '#' before any '0' is dropped, but last records where it stood as
                    // -(buffer.Length) - 2. So last below -1 encodes an insertion point, while a
                    // positive last is one past the latest '?'.
                    if (!hasZero)
                    {
                        last = -buffer.Length - 2;
                    }
                    else
                    {
                        buffer.Append('0');
                    }
                    start++;
                    break;
                case '0':
                    hasZero = true;
                    buffer.Append('0');
                    // With a padded numerator, each numerator character adds a same-width entry to
                    // wholeOnly.
                    if (numeratorPadded)
                    {
                        wholeOnlyPlain = false;
                        wholeOnly.Append(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.Decode("", textKey));
                    }
                    start++;
                    break;
                case '?':
                    buffer.Append('?');
                    plainDigits = false;
                    if (numeratorPadded)
                    {
                        // In the whole-only form, an unused '?' becomes a plain space.
                        wholeOnly.Append(' ');
                    }
                    last = buffer.Length;
                    start++;
                    break;
                case '*':
                case '_':
                    plainDigits = false;
                    buffer.Append(c);
                    if (numeratorPadded)
                    {
                        wholeOnlyPlain = false;
                        wholeOnly.Append(c);
                    }
                    start++;
                    if (start < end)
                    {
                        buffer.Append(format[start]);
                        if (numeratorPadded)
                        {
                            wholeOnly.Append(format[start]);
                        }
                        start++;
                    }
                    break;
                case '[':
                    start = this.Context.ParseColorTag(format, start, end, buffer, false);
                    break;
                default:
                    if (numeratorPadded)
                    {
                        wholeOnlyPlain = false;
                        this.AppendPadding(format, start, end, wholeOnly);
                    }
                    start = ReadSegment(format, start, end, buffer);
                    break;
            }
        }
        // With no '0', the latest placeholder becomes a required digit. "?" turns into "0" through
        // buffer[0]; "#" has last = -2, so '0' is inserted at index 0.
        if (!hasZero)
        {
            if (last > 0)
            {
                buffer[last - 1] = '0';
            }
            else if (last < -1)
            {
                buffer.Insert(-last - 2, '0');
            }
        }
        if (!plainDigits)
        {
            NumericTextParser numeratorParser = new NumericTextParser(this.Context, buffer.ToString());
            this.AddIndexes(numeratorParser.GetColumnIndexes(), indexes);
            this.NumeratorPart = numeratorParser;
        }
        else
        {
            this.NumeratorPart = new ScientificNumberFormatter2(this.Context, buffer.ToString());
        }
        if (numeratorPadded)
        {
            wholeOnly.Append(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.Decode("", textKey));
        }

        // Fourth pass covers the denominator, and start++ steps over the slash. Denominator builds
        // up a literal value such as 100, while digitCount counts placeholders for the
        // search-based case.
        plainDigits = true;
        hasZero = false;
        buffer.Length = 0;
        last = -1;
        this.Denominator = 0;
        int digitCount = 0;
        start++;
        while (start < end)
        {
            char c = format[start];
            switch (c)
            {
                case '#':
                    // A placeholder after a gap (last < start) is neither counted in digitCount
                    // nor written as a placeholder.
                    if (last > -1 && last < start)
                    {
                        buffer.Append(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.Decode("", textKey));
                    }
                    else
                    {
                        buffer.Append(hasZero ? '0' : '#');
                        digitCount++;
                        last = start + 1;
                    }
                    start++;
                    break;
                case '0':
                    if (last > -1 && last < start)
                    {
                        buffer.Append(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.Decode("", textKey));
                    }
                    else
                    {
                        hasZero = true;
                        buffer.Append('0');
                        digitCount++;
                        // A '0' right after a literal digit scales it, so "/10" gives 1 and then
                        // 10. Before any literal digit, a '0' is only a placeholder.
                        if (this.Denominator > 0)
                        {
                            this.Denominator *= 10;
                        }
                        last = start + 1;
                    }
                    if (denominatorPadded)
                    {
                        wholeOnlyPlain = false;
                        wholeOnly.Append(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.Decode("", textKey));
                    }
                    start++;
                    break;
                case '?':
                    if (last > -1 && last < start)
                    {
                        buffer.Append(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.Decode("", textKey));
                    }
                    else
                    {
                        buffer.Append('?');
                        digitCount++;
                        plainDigits = false;
                        if (denominatorPadded)
                        {
                            wholeOnly.Append(' ');
                        }
                        last = start + 1;
                    }
                    start++;
                    break;
                case '*':
                case '_':
                    plainDigits = false;
                    buffer.Append(c);
                    if (denominatorPadded)
                    {
                        wholeOnlyPlain = false;
                        wholeOnly.Append(c);
                    }
                    start++;
                    if (start < end)
                    {
                        buffer.Append(format[start]);
                        if (denominatorPadded)
                        {
                            wholeOnly.Append(format[start]);
                        }
                        start++;
                    }
                    break;
                case '[':
                    start = this.Context.ParseColorTag(format, start, end, buffer, false);
                    break;
                default:
                    // Digits 1-9 form a literal denominator only at its start or directly after a
                    // previous digit. For "/16", '1' gives 1 and then '6' gives 1 * 10 + 6 = 16.
                    if ((last < 0 || last == start) && c > '0' && c <= '9')
                    {
                        if (this.Denominator > 0)
                        {
                            this.Denominator = this.Denominator * 10 + (c - '0');
                        }
                        else
                        {
                            this.Denominator = c - '0';
                        }
                        buffer.Append(c);
                        last = start + 1;
                        start++;
                    }
                    else
                    {
                        // Literal text after the denominator digits is mirrored into wholeOnly as
                        // blanks of the same width.
                        if (denominatorPadded && last > -1)
                        {
                            wholeOnlyPlain = false;
                            this.AppendPadding(format, start, end, wholeOnly);
                        }
                        start = ReadSegment(format, start, end, buffer);
                    }
                    break;
            }
        }
        // A literal denominator gets a NumberFormatter4. Otherwise the placeholder count is stored
        // negated: "??" gives -2, which FindDenominator reads as a limit of 100.
        if (this.Denominator != 0)
        {
            this.DenominatorPart = new NumberFormatter4(this.Context, buffer.ToString());
        }
        else
        {
            this.DenominatorPart = this.CreateDenominatorPart(plainDigits, buffer, indexes);
        }
        if (this.Denominator == 0)
        {
            this.Denominator = -digitCount;
        }
        // Indexes is filled only when some sub-part reported column indexes, so it stays
        // unassigned for purely plain formats.
        if (indexes.Count > 0)
        {
            this.Indexes = new int[indexes.Count];
            for (int k = 0; k < this.Indexes.Length; k++)
            {
                this.Indexes[k] = (int)indexes[k];
            }
        }
        // A padded denominator uses the separately built whole-only pattern and its indexes.
        // Otherwise the whole part doubles as the whole-only form, and WholeOnlyPart is left unset
        // when there is no whole part.
        if (denominatorPadded)
        {
            if (wholeOnlyPlain)
            {
                this.WholeOnlyPart = new ScientificNumberFormatter2(this.Context, wholeOnly.ToString());
                return;
            }
            NumericTextParser wholeOnlyParser = new NumericTextParser(this.Context, wholeOnly.ToString());
            this.WholeFlags = wholeOnlyParser.GetColumnIndexes();
            this.WholeOnlyPart = wholeOnlyParser;
            return;
        }
        if (this.WholePart != null)
        {
            this.WholeOnlyPart = this.WholePart;
        }
    }

    /// <summary>
    /// Writes the literal at start as "_x" pairs, each rendering as a blank the width of x. A
    /// quoted run gives one pair per enclosed character, a backslash gives a pair for the escaped
    /// character, and anything else gives one pair. The caller's position is not advanced;
    /// ReadSegment does that next.
    /// </summary>
    private void AppendPadding(char[] format, int start, int end, StringBuilder target)
    {
        char c = format[start];
        if (c == '"')
        {
            start++;
            while (start < end && format[start] != '"')
            {
                target.Append('_');
                target.Append(format[start]);
                start++;
            }
            return;
        }
        if (c == '\\')
        {
            target.Append('_');
            start++;
            if (start < end)
            {
                target.Append(format[start]);
            }
            return;
        }
        target.Append('_');
        target.Append(c);
    }

    /// <summary>
    /// Plain digit runs use ScientificNumberFormatter2. A pattern with '?' or fill characters uses
    /// RoundingFormatter, and its column indexes join the shared list. The buffer is cleared
    /// afterwards.
    /// </summary>
    private FormatPart CreateDenominatorPart(bool plainDigits, StringBuilder text, ArrayList indexes)
    {
        FormatPart result;
        if (plainDigits)
        {
            result = new ScientificNumberFormatter2(this.Context, text.ToString());
        }
        else
        {
            RoundingFormatter rounding = new RoundingFormatter(this.Context, text.ToString());
            this.AddIndexes(rounding.GetColumnIndexes(), indexes);
            result = rounding;
        }
        text.Length = 0;
        return result;
    }

    private void AddIndexes(int[] values, ArrayList target)
    {
        // Null arrays are ignored, so sub-parts without column indexes add nothing.
        if (values != null)
        {
            for (int i = 0; i < values.Length; i++)
            {
                target.Add(values[i]);
            }
        }
    }

    /// <summary>
    /// Snaps a value to the nearest fraction the format can show. For example, 2.3 with Denominator
    /// 4 becomes floor(9.2 + 0.5) / 4 = 2.25. The sign is removed first so negative values round
    /// the same way, and zero returns at once.
    /// </summary>
    protected override double RoundValue(double value)
    {
        if (value == 0.0)
        {
            return 0.0;
        }
        bool isNegative = value < 0.0;
        if (isNegative)
        {
            value = -value;
        }
        int denominator;
        if (this.Denominator <= 0)
        {
            // The search uses only the fractional part, since that is what the numerator has to
            // approximate.
            denominator = this.FindDenominator(value - Math.Floor(value));
        }
        else
        {
            denominator = this.Denominator;
        }
        value = Math.Floor(value * denominator + 0.5) / denominator;
        if (isNegative)
        {
            return -value;
        }
        return value;
    }

    internal override void Format(FormatContext2 context, double value, StyledText output)
    {
        StringBuilder text = new StringBuilder();
        // Works on the absolute value. The sign is written once, before the whole part or, when
        // there is no whole part, on the numerator.
        bool isNegative = value < 0.0;
        if (isNegative)
        {
            value = -value;
        }
        double whole = Math.Floor(value);
        // With a whole part, value becomes the leftover fraction, and an exact integer goes to
        // WriteWhole alone.
        if (this.WholePart != null)
        {
            value -= whole;
            if (value == 0.0)
            {
                this.WriteWhole(context, isNegative ? (-whole) : whole, output, text);
                return;
            }
        }
        double numerator;
        int denominator;
        if (this.Denominator > 0)
        {
            numerator = value * this.Denominator;
            // A numerator that would round past 32767 is not shown; the output becomes the
            // overflow character.
            if (numerator >= 32767.5)
            {
                output.SetSingleChar(context.GetOverflowChar());
                return;
            }
            if (this.WholePart != null)
            {
                int rounded = (int)(numerator + 0.5);
                if (rounded == 0)
                {
                    this.WriteWhole(context, isNegative ? (-whole) : whole, output, text);
                    return;
                }
                // A fraction that rounds up to a full unit carries into the whole part. For
                // example, 2.99 with /4 gives 3.96, rounded to 4, so "3" is written.
                if (rounded == this.Denominator)
                {
                    this.WriteWhole(context, isNegative ? (-whole - 1.0) : (whole + 1.0), output, text);
                    return;
                }
            }
            denominator = this.Denominator;
        }
        else
        {
            if (value == 0.0)
            {
                numerator = 0.0;
                denominator = 1;
            }
            else
            {
                // Both branches pass the fractional part, because value was already reduced when a
                // whole part exists. Without a whole part, numerator = value * denominator still
                // uses the full value, which gives an improper fraction.
                denominator = this.FindDenominator(this.WholePart != null ? value : value - whole);
                numerator = value * denominator;
            }
            int rounded = (int)(numerator + 0.5);
            if (rounded == 0)
            {
                if (this.WholePart != null)
                {
                    this.WriteWhole(context, isNegative ? (-whole) : whole, output, text);
                    return;
                }
                // Without a whole part, a value that rounds to zero prints with denominator 1, and
                // one that rounds up to a full unit prints as 1/1.
                denominator = 1;
            }
            else if (rounded == denominator)
            {
                if (this.WholePart != null)
                {
                    this.WriteWhole(context, isNegative ? (-whole - 1.0) : (whole + 1.0), output, text);
                    return;
                }
                numerator = 1.0;
                denominator = 1;
            }
        }
        // Each AppendFormatted result is passed on as the start position for the next part.
        int position = 0;
        if (this.Indexes != null)
        {
            output.SetFlags(this.Indexes);
        }
        if (this.WholePart != null)
        {
            if (isNegative)
            {
                text.Append('-');
            }
            position = AppendFormatted(output, ((CellValueWriter)this.WholePart).FormatValue(context, TypeCode.Double, (object)whole), text, 0);
            // Once the sign is attached to the whole part, the numerator is formatted unsigned.
            isNegative = false;
        }
        position = AppendFormatted(output, ((CellValueWriter)this.NumeratorPart).FormatValue(context, TypeCode.Double, (object)(isNegative ? (-numerator) : numerator)), text, position);
        text.Append('/');
        if (this.DenominatorPart != null)
        {
            position = AppendFormatted(output, this.DenominatorPart.FormatValue(context, TypeCode.Int32, (object)denominator), text, position);
        }
        output.SetKindAndChars(ValueKind4.Text, text.ToString().ToCharArray());
    }

    /// <summary>
    /// Called whenever the fraction rounds away. It formats value through WholeOnlyPart with
    /// WholeFlags instead of Indexes. For padded denominators, WholeOnlyPart is the pattern with
    /// blanks in place of the fraction.
    /// </summary>
    private void WriteWhole(FormatContext2 context, double value, StyledText output, StringBuilder text)
    {
        output.SetFlags(this.WholeFlags);
        AppendFormatted(output, ((CellValueWriter)this.WholeOnlyPart).FormatValue(context, TypeCode.Double, (object)value), text, 0);
        output.SetKindAndChars(ValueKind4.Text, text.ToString().ToCharArray());
    }

    /// <summary>
    /// Tries every denominator from 2 to 10^digits - 1 and keeps the one whose multiple of value
    /// lies closest to an integer; ties keep the smaller candidate. For 0.25, candidate 2 gives an
    /// error of 0.5, 3 gives 0.25 and 4 gives 0, so 4 is returned. When the limit is 2 or less, the
    /// loop does not run and 2 is returned.
    /// </summary>
    private int FindDenominator(double value)
    {
        int limit = (int)Math.Pow(10.0, (double)(-this.Denominator));
        int best = 2;
        double bestError = 1.0;
        for (int candidate = 2; candidate < limit; candidate++)
        {
            double error = value * candidate;
            error -= Math.Floor(error);
            if (error >= 0.5)
            {
                error = 1.0 - error;
            }
            if (error < bestError)
            {
                bestError = error;
                best = candidate;
            }
        }
        return best;
    }

    /// <summary>
    /// Passes the locale on to the numerator and denominator formatters only; the whole-part
    /// formatters are not given it here.
    /// </summary>
    public override void ApplyLocale(LocaleFormatter A_0)
    {
        this.NumeratorPart.WriteCell(A_0);
        this.DenominatorPart.WriteCell(A_0);
    }
}

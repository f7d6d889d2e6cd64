/*
 * Reads one bracketed format tag from a character array and records its effect on the parser's
 * state. The caller passes the index of the first character after the opening bracket, and
 * ParseColorTag returns the position just past the closing ']', or end if there is none. A "$" tag
 * sends its text before any '-' to the output through AppendLiteral, and the hex number after the
 * last '-' sets localeId. English colour names, "Color" with a palette number, or the Chinese
 * names set color. Any other tag is skipped without changing state.
 */
using System.Globalization;
using System.Text;

internal partial class ColorTagParser
{
    private System.String text;
    private LocaleFormatter formatter;
    /// <summary>
    /// Stays Color.Empty until a colour tag matches; a tag that is not recognised leaves whatever
    /// value was there before.
    /// </summary>
    private System.Drawing.Color color = System.Drawing.Color.Empty;
    /// <summary>
    /// Holds the low 16 bits of the hex number read from the last '-' segment of a "$" tag.
    /// </summary>
    private System.Int16 localeId;

    internal System.String Text
    {
        get { return this.text; }
        set { this.text = value; }
    }

    internal LocaleFormatter Formatter
    {
        get { return this.formatter; }
        set { this.formatter = value; }
    }

    internal System.Drawing.Color Color
    {
        get { return this.color; }
        set { this.color = value; }
    }

    internal System.Int16 LocaleId
    {
        get { return this.localeId; }
        set { this.localeId = value; }
    }

    /// <summary>
    /// Returns the position after the tag's closing ']', or end if no bracket is found before it.
    /// The parser's own state changes, and text is sent to output only by "$" tags. The
    /// chars[index] switch below assumes index &lt; end.
    /// </summary>
    internal System.Int32 ParseColorTag(System.Char[] chars, System.Int32 index, System.Int32 end, StringBuilder output, System.Boolean escapeLiteral)
    {
        // The first character of the tag picks which family of names to try; a failed match breaks
        // out to the skip loop at the bottom.
        switch (chars[index])
        {
            case '$':
                {
                    index++;
                    // True until the first '-' is seen, so text with no '-' is treated entirely as
                    // a literal symbol.
                    System.Boolean inSymbol = true;
                    System.Int32 start = index;
                    while (index < end)
                    {
                        System.Char current = chars[index];
                        // Each '-' flushes the text since the last boundary as a literal.
                        // "$A-B-409]" appends "A" and then "B", and only "409" is left for the
                        // locale.
                        if (current == '-')
                        {
                            this.AppendLiteral(output, chars, start, index, escapeLiteral);
                            index++;
                            start = index;
                            inSymbol = false;
                        }
                        else if (current == ']')
                        {
                            // With no '-' in the tag, as in "$USD]", the whole text is a literal
                            // and localeId is not touched.
                            if (inSymbol)
                            {
                                this.AppendLiteral(output, chars, start, index, escapeLiteral);
                            }
                            else if (start < index)
                            {
                                // The text after the last '-' is read as hex. For "$USD-409]",
                                // 0x409 gives 1033, so localeId becomes 1033. Text that is not hex
                                // throws, the exception is swallowed, and localeId keeps its old
                                // value. An empty segment, as in "$USD-]", is never parsed.
                                try
                                {
                                    System.Int32 locale = System.Int32.Parse(new System.String(chars, start, index - start), NumberStyles.HexNumber);
                                    this.localeId = (System.Int16)(locale & 65535);
                                }
                                catch
                                {
                                }
                            }
                            // Skips past the ']' so the caller resumes after the tag.
                            return index + 1;
                        }
                        else
                        {
                            index++;
                        }
                    }
                    // No ']' before end: the loop leaves index at end, and the skip loop below
                    // returns end. Pending symbol text is not appended.
                    break;
                }
            // Matches "Black]" and "Blue]" with any letter case.
            case 'B':
            case 'b':
                if (index + 4 < end)
                {
                    index++;
                    if (chars[index] == 'l' || chars[index] == 'L')
                    {
                        index++;
                        System.Char letter = chars[index];
                        if (letter == 'a' || letter == 'A')
                        {
                            // Here index points at the third letter. For "Black]" that is 'a', ']'
                            // sits at index + 3, and index + 4 is the position after it.
                            if (index + 3 < end && chars[index + 3] == ']'
                                && (chars[index + 1] == 'c' || chars[index + 1] == 'C')
                                && (chars[index + 2] == 'k' || chars[index + 2] == 'K'))
                            {
                                this.color = System.Drawing.Color.Black;
                                return index + 4;
                            }
                        }
                        else if (letter == 'u' || letter == 'U')
                        {
                            if (chars[index + 2] == ']'
                                && (chars[index + 1] == 'e' || chars[index + 1] == 'E'))
                            {
                                this.color = System.Drawing.Color.Blue;
                                return index + 3;
                            }
                        }
                    }
                }
                break;
            // Matches "Color" followed by one or two digits, or "Cyan]", with any letter case.
            case 'C':
            case 'c':
                if (index + 4 < end)
                {
                    System.Char second = chars[index + 1];
                    if (second == 'o' || second == 'O')
                    {
                        if (index + 6 < end
                            && (chars[index + 2] == 'l' || chars[index + 2] == 'L')
                            && (chars[index + 3] == 'o' || chars[index + 3] == 'O')
                            && (chars[index + 4] == 'r' || chars[index + 4] == 'R'))
                        {
                            // Moves from 'C' to the first character after "Color".
                            index += 5;
                            // The palette number may have one or two digits. After the second
                            // digit the code checks index against end before reading the
                            // closing bracket.
                            if (chars[index] >= '0' && chars[index] <= '9')
                            {
                                System.Int32 number = chars[index] - '0';
                                index++;
                                if (chars[index] >= '0' && chars[index] <= '9')
                                {
                                    number = number * 10 + (chars[index] - '0');
                                    index++;
                                }
                                // Only palette numbers 1 to 56 are accepted. "Color7]" gives
                                // number 7 with index on ']', and the method returns the position
                                // after it. "Color0]" and "Color57]" fall to the skip loop, and
                                // color is unchanged.
                                if (index < end && chars[index] == ']' && number > 0 && number < 57)
                                {
                                    // Without a formatter context the fixed NamedColors table
                                    // supplies the colour; otherwise the context's palette does.
                                    if (this.formatter.GetContext() == null)
                                    {
                                        this.color = NamedColors.GetColor(number);
                                    }
                                    else
                                    {
                                        this.color = this.formatter.GetContext().GetPaletteColor(number);
                                    }
                                    return index + 1;
                                }
                            }
                        }
                    }
                    else if (second == 'y' || second == 'Y')
                    {
                        if (chars[index + 4] == ']'
                            && (chars[index + 2] == 'a' || chars[index + 2] == 'A')
                            && (chars[index + 3] == 'n' || chars[index + 3] == 'N'))
                        {
                            this.color = System.Drawing.Color.Cyan;
                            return index + 5;
                        }
                    }
                }
                break;
            // Only an uppercase 'G' reaches this case, and the following letters may be any case.
            // The same holds for 'M', 'R', 'W' and 'Y' below. A lowercase first letter goes to the
            // default case and ends up in the skip loop.
            case 'G':
                if (index + 5 < end && chars[index + 5] == ']'
                    && (chars[index + 1] == 'r' || chars[index + 1] == 'R')
                    && (chars[index + 2] == 'e' || chars[index + 2] == 'E')
                    && (chars[index + 3] == 'e' || chars[index + 3] == 'E')
                    && (chars[index + 4] == 'n' || chars[index + 4] == 'N'))
                {
                    this.color = System.Drawing.Color.Green;
                    return index + 6;
                }
                break;
            case 'M':
                if (index + 7 < end && chars[index + 7] == ']'
                    && (chars[index + 1] == 'a' || chars[index + 1] == 'A')
                    && (chars[index + 2] == 'g' || chars[index + 2] == 'G')
                    && (chars[index + 3] == 'e' || chars[index + 3] == 'E')
                    && (chars[index + 4] == 'n' || chars[index + 4] == 'N')
                    && (chars[index + 5] == 't' || chars[index + 5] == 'T')
                    && (chars[index + 6] == 'a' || chars[index + 6] == 'A'))
                {
                    this.color = System.Drawing.Color.Magenta;
                    return index + 8;
                }
                break;
            case 'R':
                if (index + 3 < end && chars[index + 3] == ']'
                    && (chars[index + 1] == 'e' || chars[index + 1] == 'E')
                    && (chars[index + 2] == 'd' || chars[index + 2] == 'D'))
                {
                    this.color = System.Drawing.Color.Red;
                    return index + 4;
                }
                break;
            case 'W':
                if (index + 5 < end && chars[index + 5] == ']'
                    && (chars[index + 1] == 'h' || chars[index + 1] == 'H')
                    && (chars[index + 2] == 'i' || chars[index + 2] == 'I')
                    && (chars[index + 3] == 't' || chars[index + 3] == 'T')
                    && (chars[index + 4] == 'e' || chars[index + 4] == 'E'))
                {
                    this.color = System.Drawing.Color.White;
                    return index + 6;
                }
                break;
            case 'Y':
                if (index + 6 < end && chars[index + 6] == ']'
                    && (chars[index + 1] == 'e' || chars[index + 1] == 'E')
                    && (chars[index + 2] == 'l' || chars[index + 2] == 'L')
                    && (chars[index + 3] == 'l' || chars[index + 3] == 'L')
                    && (chars[index + 4] == 'o' || chars[index + 4] == 'O')
                    && (chars[index + 5] == 'w' || chars[index + 5] == 'W'))
                {
                    this.color = System.Drawing.Color.Yellow;
                    return index + 7;
                }
                break;
            // Handles the two- and three-character Chinese names. Their first character is not one
            // of the Latin letters above, so they all arrive here.
            default:
                if (index + 2 < end)
                {
                    if (chars[index + 2] == ']')
                    {
                        // Two-character Chinese colour names ending in "colour"
                        if (chars[index + 1] == '\u8272')
                        {
                            switch (chars[index])
                            {
                                case '\u767D': // white
                                    this.color = System.Drawing.Color.White;
                                    return index + 3;
                                case '\u7EA2': // red
                                    this.color = System.Drawing.Color.Red;
                                    return index + 3;
                                case '\u7EFF': // green
                                    this.color = System.Drawing.Color.Green;
                                    return index + 3;
                                case '\u84DD': // blue
                                    this.color = System.Drawing.Color.Blue;
                                    return index + 3;
                                case '\u9EC4': // yellow
                                    this.color = System.Drawing.Color.Yellow;
                                    return index + 3;
                                case '\u9ED1': // black
                                    this.color = System.Drawing.Color.Black;
                                    return index + 3;
                            }
                        }
                        else if (chars[index] == '\u6D0B' && chars[index + 1] == '\u7EA2') // magenta
                        {
                            this.color = System.Drawing.Color.Magenta;
                            return index + 3;
                        }
                    }
                    else if (index + 3 < end && chars[index + 3] == ']'
                        && chars[index + 2] == '\u8272'
                        && chars[index] == '\u84DD'
                        && chars[index + 1] == '\u7EFF')
                    {
                        this.color = System.Drawing.Color.Cyan;
                        return index + 4;
                    }
                }
                break;
        }

        // Fallback for every unmatched or malformed tag: it skips to just past the next ']', or to
        // end, and leaves color and localeId as they were.
        while (index < end)
        {
            if (chars[index] == ']')
            {
                return index + 1;
            }
            index++;
        }
        return index;
    }

    /// <summary>
    /// Writes chars[start, end) to output, either escaped or wrapped in double quotes.
    /// </summary>
    private void AppendLiteral(StringBuilder output, System.Char[] chars, System.Int32 start, System.Int32 end, System.Boolean escapeLiteral)
    {
        // An empty range, or no output builder, writes nothing. A "$-409]" tag therefore adds no
        // literal.
        if (start >= end || output == null)
        {
            return;
        }
        // In escaped mode, FormatSections decides how the text is written, and no quotes are added
        // here.
        if (escapeLiteral)
        {
            FormatSections.AppendEscaped(output, chars, start, end);
            return;
        }
        // In unescaped mode, "USD" is written as "USD" including the quote characters, so the
        // symbol reads as a quoted literal.
        output.Append('"');
        output.Append(chars, start, end - start);
        output.Append('"');
    }
}

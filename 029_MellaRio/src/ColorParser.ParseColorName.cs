/*
 * Reads one bracketed token from a character array, starting at the given index, and returns the
 * position just past its closing ']'. A token starting with '$' has its text segments copied into
 * a StringBuilder through AppendText, and it may set HexValue from a hexadecimal part after its
 * last '-'. A color name, in Latin letters or the listed code points, or a "ColorN" palette index
 * sets Tint instead. Palette colors come from the Palette context's host when Host() returns one,
 * and otherwise from a new PaletteColorProvider. A token that matches nothing is skipped up to its
 * ']' and leaves Tint and HexValue as they were.
 */
using System.Text;
using System.Drawing;

internal partial class ColorParser
{
    /// <summary>
    /// Starts as Color.Empty, so a caller can tell that no color was parsed. Each successful name
    /// or palette match overwrites it, while an unmatched token leaves the previous value in place.
    /// </summary>
    private System.Drawing.Color tint = System.Drawing.Color.Empty;
    private string label;
    private FormatContext palette;
    /// <summary>
    /// Written only by the '$' form, from the hex digits after its last '-', keeping the low 16
    /// bits. A parse failure leaves the earlier value.
    /// </summary>
    private short hexValue;

    internal string Label
    {
        get { return this.label; }
        set { this.label = value; }
    }

    internal FormatContext Palette
    {
        get { return this.palette; }
        set { this.palette = value; }
    }

    internal System.Drawing.Color Tint
    {
        get { return this.tint; }
        set { this.tint = value; }
    }

    internal short HexValue
    {
        get { return this.hexValue; }
        set { this.hexValue = value; }
    }

    /// <summary>
    /// Reads chars from index up to end, exclusive, and returns the position just after the ']'
    /// that closes the token, or end if there is none. The first char picks which form to try.
    /// Letters after the first are matched case-insensitively, and the name must be followed
    /// directly by ']'; otherwise control falls through to the skip loop below. Example: "Red]" at
    /// index 0 sets Tint to Red and returns 4.
    /// </summary>
    internal int ParseColorName(char[] chars, int index, int end, System.Text.StringBuilder output, bool useSourceFormat)
    {
        char token = chars[index];
        switch (token)
        {
            case '$':
                {
                    index++;
                    // Stays true until a '-' is seen. It decides whether the text before ']' is
                    // copied as text or parsed as hexadecimal.
                    bool quoted = true;
                    int start = index;
                    while (index < end)
                    {
                        char current = chars[index];
                        // Each '-' closes a text segment, which is copied out as quoted text. So
                        // "$a-b-1F]" appends "a" and then "b", and reads 1F as hex.
                        if (current == '-')
                        {
                            this.AppendText(output, chars, start, index, useSourceFormat);
                            index++;
                            start = index;
                            quoted = false;
                        }
                        else if (current == ']')
                        {
                            // With no '-' at all, the whole run after '$' is text: "$abc]" appends
                            // "abc" in quotes.
                            if (quoted)
                            {
                                this.AppendText(output, chars, start, index, useSourceFormat);
                            }
                            else if (start < index)
                            {
                                try
                                {
                                    // HexNumber accepts up to eight hex digits. More digits, or
                                    // any non-hex char, throw, and the exception is swallowed,
                                    // leaving HexValue unchanged. The mask and the short cast wrap
                                    // large values: "8000" gives 32768, which is stored as -32768.
                                    int value = int.Parse(new string(chars, start, index - start), System.Globalization.NumberStyles.HexNumber);
                                    this.hexValue = (short)(value & 0xFFFF);
                                }
                                catch
                                {
                                }
                            }

                            return index + 1;
                        }
                        else
                        {
                            index++;
                        }
                    }
                }

                // Reached only when no ']' follows the '$'. Index now equals end, so the skip loop
                // returns end.
                break;

            case 'B':
            case 'b':
                // Guarantees chars up to index+4 exist, which is enough for "Blue]". "Black]"
                // needs one more char, and that is checked separately.
                if (index + 4 < end)
                {
                    index++;
                    if (chars[index] == 'l' || chars[index] == 'L')
                    {
                        index++;
                        char third = chars[index];
                        if (third == 'a' || third == 'A')
                        {
                            // Index now sits on the third letter, so index+3 is the sixth char,
                            // where the ']' of "Black]" must be. Returning index+4 points past it.
                            if (index + 3 < end && chars[index + 3] == ']'
                                && (chars[index + 1] == 'c' || chars[index + 1] == 'C')
                                && (chars[index + 2] == 'k' || chars[index + 2] == 'K'))
                            {
                                tint = System.Drawing.Color.Black;
                                return index + 4;
                            }
                        }
                        else if (third == 'u' || third == 'U')
                        {
                            // Index is two past the start here, so index+2 is the original
                            // index+4, already known to be in range.
                            if (chars[index + 2] == ']'
                                && (chars[index + 1] == 'e' || chars[index + 1] == 'E'))
                            {
                                tint = System.Drawing.Color.Blue;
                                return index + 3;
                            }
                        }
                    }
                }

                break;

            case 'C':
            case 'c':
                if (index + 4 < end)
                {
                    char second = chars[index + 1];
                    if (second == 'o' || second == 'O')
                    {
                        // Matches "Color" followed by one or two decimal digits. For example,
                        // "Color12]" yields number 12 and returns the index after ']'.
                        if (index + 6 < end
                            && (chars[index + 2] == 'l' || chars[index + 2] == 'L')
                            && (chars[index + 3] == 'o' || chars[index + 3] == 'O')
                            && (chars[index + 4] == 'r' || chars[index + 4] == 'R'))
                        {
                            index += 5;
                            if (chars[index] >= '0' && chars[index] <= '9')
                            {
                                int number = chars[index] - '0';
                                index++;
                                if (chars[index] >= '0' && chars[index] <= '9')
                                {
                                    number = number * 10 + (chars[index] - '0');
                                    index++;
                                }

                                // Only indexes 1 through 56 are accepted. A 0 or a larger value
                                // falls through to the skip loop without touching Tint.
                                if (index < end && chars[index] == ']' && number > 0 && number < 57)
                                {
                                    // With no host, a new PaletteColorProvider over a new
                                    // ColorPalette2 supplies the color for the index; otherwise
                                    // the host's GetColor does.
                                    if (this.palette.Host() == null)
                                    {
                                        tint = new PaletteColorProvider(new ColorPalette2()).GetColor(number);
                                    }
                                    else
                                    {
                                        tint = this.palette.Host().GetColor(number);
                                    }

                                    return index + 1;
                                }
                            }
                        }
                    }
                    else if (second == 'y' || second == 'Y')
                    {
                        // For "Cyan]", the ']' must be the fifth char, which the index+4 < end
                        // guard already covers.
                        if (chars[index + 4] == ']'
                            && (chars[index + 2] == 'a' || chars[index + 2] == 'A')
                            && (chars[index + 3] == 'n' || chars[index + 3] == 'N'))
                        {
                            tint = System.Drawing.Color.Cyan;
                            return index + 5;
                        }
                    }
                }

                break;

            // Only an uppercase first letter reaches this case and the ones below it. A lowercase
            // start goes to the default branch, which matches none of these names.
            case 'G':
                if (index + 5 < end && chars[index + 5] == ']'
                    && (chars[index + 1] == 'r' || chars[index + 1] == 'R')
                    && (chars[index + 2] == 'e' || chars[index + 2] == 'E')
                    && (chars[index + 3] == 'e' || chars[index + 3] == 'E')
                    && (chars[index + 4] == 'n' || chars[index + 4] == 'N'))
                {
                    tint = System.Drawing.Color.Green;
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
                    tint = System.Drawing.Color.Magenta;
                    return index + 8;
                }

                break;

            case 'R':
                if (index + 3 < end && chars[index + 3] == ']'
                    && (chars[index + 1] == 'e' || chars[index + 1] == 'E')
                    && (chars[index + 2] == 'd' || chars[index + 2] == 'D'))
                {
                    tint = System.Drawing.Color.Red;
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
                    tint = System.Drawing.Color.White;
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
                    tint = System.Drawing.Color.Yellow;
                    return index + 7;
                }

                break;

            default:
                // Matches non-Latin names by exact code points. A char followed by U+8272 and ']'
                // maps through the inner switch. The pair U+6D0B U+7EA2 before ']' gives Magenta,
                // and the three chars U+84DD U+7EFF U+8272 before ']' give Cyan. Each match
                // returns the index past ']'.
                if (index + 2 < end)
                {
                    if (chars[index + 2] == ']')
                    {
                        if (chars[index + 1] == '\u8272')
                        {
                            switch (chars[index])
                            {
                                case '\u767D':
                                    tint = System.Drawing.Color.White;
                                    return index + 3;
                                case '\u7EA2':
                                    tint = System.Drawing.Color.Red;
                                    return index + 3;
                                case '\u7EFF':
                                    tint = System.Drawing.Color.Green;
                                    return index + 3;
                                case '\u84DD':
                                    tint = System.Drawing.Color.Blue;
                                    return index + 3;
                                case '\u9EC4':
                                    tint = System.Drawing.Color.Yellow;
                                    return index + 3;
                                case '\u9ED1':
                                    tint = System.Drawing.Color.Black;
                                    return index + 3;
                            }
                        }
                        else if (chars[index] == '\u6D0B' && chars[index + 1] == '\u7EA2')
                        {
                            tint = System.Drawing.Color.Magenta;
                            return index + 3;
                        }
                    }
                    else if (index + 3 < end && chars[index + 3] == ']'
                        && chars[index + 2] == '\u8272'
                        && chars[index] == '\u84DD'
                        && chars[index + 1] == '\u7EFF')
                    {
                        tint = System.Drawing.Color.Cyan;
                        return index + 4;
                    }
                }

                break;
        }

        // Fallback for unmatched or partly matched tokens: it scans from wherever the failed
        // checks left index, still inside the token, to just past the next ']', so the caller
        // resumes after the token. With no ']' it returns end.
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
    /// Copies chars[start, end) into output, and an empty range or a null output appends nothing.
    /// Without useSourceFormat the range is wrapped in double quotes, so abc is appended as "abc".
    /// Otherwise DateTimeHelper.AppendQuotedRange decides the form.
    /// </summary>
    private void AppendText(StringBuilder output, char[] chars, int start, int end, bool useSourceFormat)
    {
        if (start >= end || output == null)
        {
            return;
        }

        if (!useSourceFormat)
        {
            output.Append('\"');
            output.Append(chars, start, end - start);
            output.Append('\"');
        }
        else
        {
            DateTimeHelper.AppendQuotedRange(output, chars, start, end);
        }
    }
}

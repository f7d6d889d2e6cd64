/*
 * Reads the name part of a bracketed color tag from a character array, starting at pos, and
 * records the result on the instance. A tag can be a color name, a palette tag "Color1]" to
 * "Color56]", or a '$' form that writes quoted literal text to the builder and can set a hex
 * Index. English names ignore letter case after the first letter, and the first letter may be
 * lower case only for B and C names. ParseColorTag returns the index just past the tag's closing
 * ']'. An unrecognized tag is skipped up to and including the next ']', or up to end if there is
 * none, and AppendLiteral does the quoting for the '$' form.
 */
using System.Drawing;
using System.Globalization;
using System.Text;

internal partial class ColorTagParser
{
    private string title;
    /// <summary>
    /// Must be set before a valid "ColorN]" tag is parsed, because Host() is called on it with no
    /// null check on Source itself.
    /// </summary>
    private FormatContext source;
    /// <summary>
    /// Starts as Color.Empty and is overwritten only when a name or palette tag matches, so an
    /// unrecognized tag leaves the previous color in place.
    /// </summary>
    private Color colorValue = Color.Empty;
    /// <summary>
    /// Set only by the '$' form, from the hex number after '-', and keeps its previous value when
    /// that number is absent or fails to parse.
    /// </summary>
    private short index;

    internal string Title
    {
        get { return title; }
        set { title = value; }
    }

    internal FormatContext Source
    {
        get { return source; }
        set { source = value; }
    }

    internal Color ColorValue
    {
        get { return colorValue; }
        set { colorValue = value; }
    }

    internal short Index
    {
        get { return index; }
        set { index = value; }
    }

    internal int ParseColorTag(char[] chars, int pos, int end, StringBuilder builder, bool escape)
    {
        char first = chars[pos];
        switch (first)
        {
            case '$':
                {
                    // Literal text starts after '$'. Example: "$abc-1F]" appends "abc" in quotes,
                    // sets Index to 0x1F = 31 and returns the index after ']'.
                    pos++;
                    bool inLiteral = true;
                    int start = pos;
                    while (pos < end)
                    {
                        char ch = chars[pos];
                        // Each '-' closes the current segment as literal text and switches to
                        // number mode, so "$a-b-2]" appends "a" and "b" and parses "2".
                        if (ch == '-')
                        {
                            AppendLiteral(builder, chars, start, pos, escape);
                            pos++;
                            start = pos;
                            inLiteral = false;
                        }
                        else if (ch != ']')
                        {
                            pos++;
                        }
                        else
                        {
                            // With no '-' the whole text is one literal, and "$]" appends nothing
                            // because the range is empty.
                            if (inLiteral)
                            {
                                AppendLiteral(builder, chars, start, pos, escape);
                            }
                            else if (start < pos)
                            {
                                // Non-hex text or a value too large for int throws and is ignored,
                                // leaving Index unchanged; an empty number after '-' is not parsed
                                // at all.
                                try
                                {
                                    int code = int.Parse(new string(chars, start, pos - start), NumberStyles.HexNumber);
                                    // Keeps only the low 16 bits, so "FFFF" gives 65535, which is
                                    // stored as -1 in the short, and "10001" gives 1.
                                    index = (short)(code & 65535);
                                }
                                catch
                                {
                                }
                            }
                            return pos + 1;
                        }
                    }
                    // No ']' was found before end, so the skip loop below returns end, since pos
                    // is already there.
                    break;
                }
            case 'B':
            case 'b':
                {
                    // Needs the characters through pos+4, which is enough for "Blue]"; "Black]"
                    // checks its extra character below.
                    if (pos + 4 >= end)
                    {
                        break;
                    }
                    pos++;
                    if (chars[pos] != 'l' && chars[pos] != 'L')
                    {
                        break;
                    }
                    pos++;
                    char third = chars[pos];
                    if (third == 'a' || third == 'A')
                    {
                        // pos now sits on the third letter, so the ']' of "Black]" is at pos+3 and
                        // the result is the index after it.
                        if (pos + 3 >= end || chars[pos + 3] != ']')
                        {
                            break;
                        }
                        if ((chars[pos + 1] == 'c' || chars[pos + 1] == 'C')
                            && (chars[pos + 2] == 'k' || chars[pos + 2] == 'K'))
                        {
                            colorValue = Color.Black;
                            return pos + 4;
                        }
                        break;
                    }
                    if (third == 'u' || third == 'U')
                    {
                        // This is the original pos+4, already known to be before end.
                        if (chars[pos + 2] != ']')
                        {
                            break;
                        }
                        if (chars[pos + 1] == 'e' || chars[pos + 1] == 'E')
                        {
                            colorValue = Color.Blue;
                            return pos + 3;
                        }
                    }
                    break;
                }
            case 'C':
            case 'c':
                {
                    // pos+4 holds the ']' of "Cyan]"; "Color" tags need more characters and are
                    // checked again below.
                    if (pos + 4 >= end)
                    {
                        break;
                    }
                    char second = chars[pos + 1];
                    if (second == 'y' || second == 'Y')
                    {
                        if (chars[pos + 4] == ']'
                            && (chars[pos + 2] == 'a' || chars[pos + 2] == 'A')
                            && (chars[pos + 3] == 'n' || chars[pos + 3] == 'N'))
                        {
                            colorValue = Color.Cyan;
                            return pos + 5;
                        }
                        break;
                    }
                    if (second == 'o' || second == 'O')
                    {
                        // Makes the first digit at pos+5 and the following second digit or ']' at
                        // pos+6 readable.
                        if (pos + 6 >= end)
                        {
                            break;
                        }
                        if ((chars[pos + 2] != 'l' && chars[pos + 2] != 'L')
                            || (chars[pos + 3] != 'o' && chars[pos + 3] != 'O')
                            || (chars[pos + 4] != 'r' && chars[pos + 4] != 'R'))
                        {
                            break;
                        }
                        pos += 5;
                        if (chars[pos] < '0' || chars[pos] > '9')
                        {
                            break;
                        }
                        int number = chars[pos] - '0';
                        pos++;
                        // At most two digits are read, so a third digit fails the ']' test below.
                        if (chars[pos] >= '0' && chars[pos] <= '9')
                        {
                            number = number * 10 + (chars[pos] - '0');
                            pos++;
                        }
                        // Only 1 to 56 is accepted: "Color7]" gives 7, while "Color0]" and
                        // "Color57]" are skipped like unknown tags.
                        if (pos >= end || chars[pos] != ']' || number <= 0 || number >= 57)
                        {
                            break;
                        }
                        // Without a host, a new default palette provider is built on each call;
                        // otherwise the host supplies the color for the number.
                        if (source.Host() == null)
                        {
                            colorValue = new PaletteColorProvider(new ColorPalette2()).GetColor(number);
                        }
                        else
                        {
                            colorValue = source.Host().GetColor(number);
                        }
                        return pos + 1;
                    }
                    break;
                }
            case 'G':
                {
                    // Each fixed English name checks its ']' position first, which also proves the
                    // letters before it lie before end; these names match only with an upper-case
                    // first letter.
                    if (pos + 5 >= end || chars[pos + 5] != ']')
                    {
                        break;
                    }
                    if ((chars[pos + 1] == 'r' || chars[pos + 1] == 'R')
                        && (chars[pos + 2] == 'e' || chars[pos + 2] == 'E')
                        && (chars[pos + 3] == 'e' || chars[pos + 3] == 'E')
                        && (chars[pos + 4] == 'n' || chars[pos + 4] == 'N'))
                    {
                        colorValue = Color.Green;
                        return pos + 6;
                    }
                    break;
                }
            case 'M':
                {
                    if (pos + 7 >= end || chars[pos + 7] != ']')
                    {
                        break;
                    }
                    if ((chars[pos + 1] == 'a' || chars[pos + 1] == 'A')
                        && (chars[pos + 2] == 'g' || chars[pos + 2] == 'G')
                        && (chars[pos + 3] == 'e' || chars[pos + 3] == 'E')
                        && (chars[pos + 4] == 'n' || chars[pos + 4] == 'N')
                        && (chars[pos + 5] == 't' || chars[pos + 5] == 'T')
                        && (chars[pos + 6] == 'a' || chars[pos + 6] == 'A'))
                    {
                        colorValue = Color.Magenta;
                        return pos + 8;
                    }
                    break;
                }
            case 'R':
                {
                    if (pos + 3 >= end || chars[pos + 3] != ']')
                    {
                        break;
                    }
                    if ((chars[pos + 1] == 'e' || chars[pos + 1] == 'E')
                        && (chars[pos + 2] == 'd' || chars[pos + 2] == 'D'))
                    {
                        colorValue = Color.Red;
                        return pos + 4;
                    }
                    break;
                }
            case 'W':
                {
                    if (pos + 5 >= end || chars[pos + 5] != ']')
                    {
                        break;
                    }
                    if ((chars[pos + 1] == 'h' || chars[pos + 1] == 'H')
                        && (chars[pos + 2] == 'i' || chars[pos + 2] == 'I')
                        && (chars[pos + 3] == 't' || chars[pos + 3] == 'T')
                        && (chars[pos + 4] == 'e' || chars[pos + 4] == 'E'))
                    {
                        colorValue = Color.White;
                        return pos + 6;
                    }
                    break;
                }
            case 'Y':
                {
                    if (pos + 6 >= end || chars[pos + 6] != ']')
                    {
                        break;
                    }
                    if ((chars[pos + 1] == 'e' || chars[pos + 1] == 'E')
                        && (chars[pos + 2] == 'l' || chars[pos + 2] == 'L')
                        && (chars[pos + 3] == 'l' || chars[pos + 3] == 'L')
                        && (chars[pos + 4] == 'o' || chars[pos + 4] == 'O')
                        && (chars[pos + 5] == 'w' || chars[pos + 5] == 'W'))
                    {
                        colorValue = Color.Yellow;
                        return pos + 7;
                    }
                    break;
                }
            default:
                {
                    // Non-Latin names come in two forms: two characters with ']' at pos+2, or
                    // three characters with ']' at pos+3.
                    if (pos + 2 >= end)
                    {
                        break;
                    }
                    if (chars[pos + 2] == ']')
                    {
                        if (chars[pos + 1] == '\u8272')
                        {
                            switch (chars[pos])
                            {
                                case '\u84DD':
                                    colorValue = Color.Blue;
                                    return pos + 3;
                                case '\u9EC4':
                                    colorValue = Color.Yellow;
                                    return pos + 3;
                                case '\u9ED1':
                                    colorValue = Color.Black;
                                    return pos + 3;
                                case '\u767D':
                                    colorValue = Color.White;
                                    return pos + 3;
                                case '\u7EA2':
                                    colorValue = Color.Red;
                                    return pos + 3;
                                case '\u7EFF':
                                    colorValue = Color.Green;
                                    return pos + 3;
                            }
                        }
                        else if (chars[pos] == '\u6D0B' && chars[pos + 1] == '\u7EA2')
                        {
                            colorValue = Color.Magenta;
                            return pos + 3;
                        }
                        // A two-character tag that matched nothing is not tried as a
                        // three-character name, because its ']' is already at pos+2.
                        break;
                    }
                    if (pos + 3 >= end || chars[pos + 3] != ']')
                    {
                        break;
                    }
                    // This three-character name is the one for cyan.
                    if (chars[pos + 2] == '\u8272' && chars[pos] == '\u84DD' && chars[pos + 1] == '\u7EFF')
                    {
                        colorValue = Color.Cyan;
                        return pos + 4;
                    }
                    break;
                }
        }

        // The tag was unrecognized or cut off, so the loop skips past the next ']' and the caller
        // resumes after it. pos may already have moved forward in the B case, but it never passes
        // the ']'.
        while (pos < end)
        {
            if (chars[pos] == ']')
            {
                return pos + 1;
            }
            pos++;
        }
        return pos;
    }

    private void AppendLiteral(StringBuilder builder, char[] chars, int start, int end, bool escape)
    {
        // end is exclusive; an empty range or a null builder writes nothing, so the tag can be
        // parsed without collecting output.
        if (start >= end || builder == null)
        {
            return;
        }
        if (escape)
        {
            // Escaped output goes to the helper, and the method returns before the plain quoting
            // below.
            DateTimeHelper.AppendQuotedRange(builder, chars, start, end);
            return;
        }
        // Without escape the characters are wrapped in double quotes as they stand, so a '"'
        // inside the literal is not changed.
        builder.Append('"');
        builder.Append(chars, start, end - start);
        builder.Append('"');
    }
}

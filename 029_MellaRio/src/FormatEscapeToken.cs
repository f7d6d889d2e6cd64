/*
 * Parses and emits a single literal character in a number format string. TryParse recognises a
 * backslash escape or a bracketed "[c$...]" form and stores the character. It returns the index
 * just past what it consumed. Both ApplyFormat overloads return that stored character whatever
 * value they are given.
 */
using System;
using System.Globalization;
using MellaRio.Core.FormatParser.FormatTokens;

internal class FormatEscapeToken : FormatToken2
{
    private const char EscapeChar = '\\';
    private const char TextChar = '@';

    public FormatEscapeToken()
    {
    }

    /// <summary>
    /// A return equal to the input index means nothing was consumed. A null string throws
    /// ArgumentNullException and an empty one throws ArgumentException.
    /// </summary>
    public override int TryParse(string format, int index)
    {
        if (format == null)
        {
            throw new ArgumentNullException("");
        }

        int length = format.Length;

        if (length == 0)
        {
            throw new ArgumentException("", "");
        }

        if (format[index] == EscapeChar)
        {
            // For "\x" at index 0 the stored text is "x" and the result is 2.
            fbo = format[index + 1].ToString();
            if (fbo == TextChar.ToString())
            {
                // An escaped '@' is stored but the index is left unchanged, so the caller sees no
                // consumption.
                fbo = TextChar.ToString();
            }
            else
            {
                index += 2;
            }
        }
        else if (format[index] == '[' && format[index + 2] == '$')
        {
            // For "[x$y]" at index 0 the stored text is "x". The search for ']' starts at index 3
            // and finds position 4, so the result is 5.
            fbo = format[index + 1].ToString();
            index = format.IndexOf(']', index + 3) + 1;
        }

        return index;
    }

    public override string ApplyFormat(ref double value, bool showHiddenSymbols, CultureInfo culture, NumberFormatter3 formatter)
    {
        return fbo;
    }

    public override string ApplyFormat(string value, bool showHiddenSymbols)
    {
        return fbo;
    }

    internal override TokenType TokenType
    {
        get
        {
            return TokenType.Character;
        }
    }
}

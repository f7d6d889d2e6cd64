/*
 * Base for single-character tokens. Parse accepts either the token's character or a backslash
 * followed by it, stores the character in Text, and returns the index just past what it consumed.
 * Both ApplyFormat overloads emit that stored text unchanged.
 */
using System;
using System.Globalization;

internal abstract class EscapedLiteral : FormatPart
{
    public abstract Char EscapeChar { get; }

    public override int Parse(String format, int start)
    {
        if (format == null) throw new ArgumentNullException();

        Int32 length = format.Length;
        if (length == 0) throw new ArgumentException();

        if (start < 0 || length - 1 < start) throw new ArgumentOutOfRangeException();

        Char symbol = format[start];
        if (symbol == EscapeChar)
        {
            start++;
            Text = symbol.ToString();
        }
        else if (format[start] == '\\' && format[start + 1] == EscapeChar)
        {
            Text = format[start + 1].ToString();
            start += 2;
        }
        // If neither form matches, start comes back unchanged, so a caller can detect no match by
        // comparing positions.
        return start;
    }

    public override String ApplyFormat(ref Double value, Boolean ignoreTrailingZeroes, CultureInfo ci, NumberFormat2 numberFormat)
    {
        return Text;
    }

    public override String ApplyFormat(String format, Boolean ignoreTrailingZeroes)
    {
        return Text;
    }
}

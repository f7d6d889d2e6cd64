/*
 * Finds a bracketed section in a format string and hands its inside to a subclass's TryParse,
 * passing the positions of the opening bracket, the first inner character and the closing bracket;
 * every result is the position where reading continues.
 */
using System;

internal abstract class BracketScanner : FormatPart
{
    private const char OpenBracket = '[';
    private const char CloseBracket = ']';
    public abstract int TryParse(string format, int startIndex, int index, int endIndex);

    public BracketScanner()
    {
    }

    public override int Parse(string format, int index)
    {
        int length;
        int start;
        if (format == null)
        {
            throw new ArgumentNullException(string.Empty);
        }
        length = format.Length;
        if (length == 0)
        {
            throw new ArgumentException(string.Empty, string.Empty);
        }
        if (index < 0)
        {
            throw new ArgumentOutOfRangeException(string.Empty, string.Empty);
        }
        if (index > length - 1)
        {
            throw new ArgumentOutOfRangeException(string.Empty, string.Empty);
        }
        start = index;
        // For "[x]0" at index 0 this calls TryParse(format, 0, 1, 2); if no later ']' exists it
        // returns the start, so nothing is consumed.
        if (format[index] == '[')
        {
            index++;
            int closeIndex = format.IndexOf(']', index);
            if (closeIndex >= index)
            {
                return TryParse(format, start, index, closeIndex);
            }
            return start;
        }
        return index;
    }
}

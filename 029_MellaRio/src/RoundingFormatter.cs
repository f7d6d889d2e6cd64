/*
 * Specializes AbstractPatternParser by rounding numbers to whole values, leaving buffers unsplit,
 * and writing small buffers literal by literal.
 */
using System;

internal class RoundingFormatter : AbstractPatternParser
{
    internal RoundingFormatter(ColorTagParser parser, string pattern)
        : base(parser, pattern)
    {
    }

    protected override double Round(double num)
    {
        // Math.Round uses banker's rounding by default, so 2.5 becomes 2 and 3.5 becomes 4.
        var roundedNum = Math.Round(num);
        return roundedNum;
    }

    protected override char[] SplitSegments(char[] buf, int[] bufPos, int[] trimSize)
    {
        return buf;
    }

    protected override void FlushSmallBuffer(char[] buffer, int startOffset, int endOffset, ExcelWriter writer)
    {
        while (startOffset < endOffset)
        {
            startOffset = ParseLiteral(buffer, startOffset, endOffset, writer);
        }
        writer.FlushPending(false, 0);
    }
}

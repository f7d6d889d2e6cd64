/*
 * Number formatter that rounds the value to a whole number, leaves the text as it is and parses
 * its pattern through handleDateCharacters.
 */
using System;

internal class RoundingNumberFormatter : NumberPatternFormatter
{
    internal RoundingNumberFormatter(ColorParser colorParser, string numberFormat)
        : base(colorParser, numberFormat)
    { }

    #region Overrides

    /// <summary>
    /// Math.Round defaults to rounding halves to even, so 2.5 gives 2 and 3.5 gives 4.
    /// </summary>
    protected override double __n5feceb66ffc86f38d952786c(double value)
    {
        return (Math.Round(value));
    }

    protected override char[] ProcessText(char[] text, int[] escapePositions, int[] lastCharacters)
    {
        return (text);
    }

    /// <summary>
    /// Each handleDateCharacters call returns the next position, so the loop runs until nextPos is
    /// reached before the group is closed.
    /// </summary>
    protected override void ParsePattern(char[] text, int pos, int nextPos, SegmentBuilder builder)
    {
        state.SetIndex(-1);
        while (pos < nextPos)
        {
            pos = handleDateCharacters(text, pos, nextPos, builder);
        }

        builder.CloseGroup(false, 0);
    }
    #endregion Overrides
}

/// <summary>
/// Parses a numeric format pattern. SplitSegments records the first grouping separator's index in
/// slot 1 of positions, with length 1, and returns the pattern unchanged. ParsePattern resets the
/// decimal index to -1 and consumes literals until start reaches end. It then gives the writer the
/// index after the decimal point, so index 3 yields SetDecimalInfo(false, 4); when no point was
/// found, it passes true and the writer's text length. RoundValue returns zero as is and otherwise
/// rounds away to the reported decimal places.
/// </summary>
internal class NumericTextParser : AbstractPatternParser
{
    internal NumericTextParser(ColorTagParser owner, string pattern) : base(owner, pattern) { }

    #region others methods
    protected override double RoundValue(double value)
    {
        if (value == 0)
        {
            return 0;
        }
        return DoubleUtil.RoundAway(value, ErrorReporter.GetDecimalPlaces());
    }

    protected override char[] SplitSegments(char[] pattern, int[] positions, int[] lengths)
    {
        for (int i = 0; i < pattern.Length; i++)
        {
            if (pattern[i] == GroupingSeparator())
            {
                positions[1] = i;
                lengths[1] = 1;
                break;
            }
        }
        return pattern;
    }

    protected override void ParsePattern(char[] pattern, int start, int end, ExcelWriter writer)
    {
        ErrorReporter.SetDecimalIndex(-1);
        while (start < end)
        {
            start = ParseLiteral(pattern, start, end, writer);
        }

        if (ErrorReporter.GetDecimalIndex() >= 0)
        {
            writer.SetDecimalInfo(false, ErrorReporter.GetDecimalIndex() + 1);
        }
        else
        {
            writer.SetDecimalInfo(true, writer.GetText().Length);
        }
    }
    #endregion
}

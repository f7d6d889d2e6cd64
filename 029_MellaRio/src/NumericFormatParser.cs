/// <summary>
/// Formats number sections. It rounds non-zero values half away from zero to the level held in
/// shared state, while zero stays exactly 0. It marks the first literal character as the split
/// position. It consumes tokens until the digit count is reached, then resolves the writer's
/// records up to the priority a token recorded, or over the whole source text if none did.
/// </summary>
internal class NumericFormatParser : NumberSectionFormatter
{
    internal NumericFormatParser(ColorTagParser pattern, string formatString)
        : base(pattern, formatString)
    {
    }

    protected override double __n5feceb66ffc86f38d952786c(double number)
    {
        if (number == 0)
        {
            return 0;
        }
        return NumericHelper.RoundAwayFromZero(number, state.GetLevel());
    }

    protected override char[] AlignValue(char[] pattern, int[] iNumbers, int[] iDecimals)
    {
        for (int iIndex = 0; iIndex < pattern.Length; iIndex++)
        {
            if (pattern[iIndex] == LiteralChar)
            {
                iNumbers[1] = iIndex;
                iDecimals[1] = 1;
                break;
            }
        }
        return pattern;
    }

    protected override void ParseTokens(char[] pattern, int iIndex, int iNumberCount, ChunkWriter sbResult)
    {
        // Starting at -1 means any non-negative value after the loop was set by a consumed token.
        state.SetPriority(-1);
        while (iIndex < iNumberCount)
        {
            iIndex = ConsumeToken(pattern, iIndex, iNumberCount, sbResult);
        }
        if (state.GetPriority() >= 0)
        {
            sbResult.ResolveRecords(false, state.GetPriority() + 1);
            return;
        }
        sbResult.ResolveRecords(true, sbResult.SourceText.Length);
    }
}

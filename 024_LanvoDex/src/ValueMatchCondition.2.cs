/// <summary>
/// Matches the display level reported by the context against a non-negative value. A value of 0
/// means any level above zero.
/// </summary>
internal class ValueMatchCondition : ValueCondition, ICondition
{
    public ValueMatchCondition(CssTerm sourceText, CssTerm token) : base(sourceText, token)
    {
        // Negative values are rejected when parsing.
        if (this.GetValue() < 0)
        {
            throw new CssParseException(token);
        }
    }

    /// <summary>
    /// Builds the condition with value 0, which Evaluate treats as matching any level above zero.
    /// </summary>
    public ValueMatchCondition(CssTerm sourceText) : base(sourceText, 0)
    {
    }

    public override bool Evaluate(MediaContext context)
    {
        // With 0, level 3 matches and level 0 does not. Any other value requires an exact match.
        if (this.GetValue() == 0)
        {
            return context.GetDisplayInfo().GetLevel() > this.GetValue();
        }
        else
        {
            return context.GetDisplayInfo().GetLevel() == this.GetValue();
        }
    }
}

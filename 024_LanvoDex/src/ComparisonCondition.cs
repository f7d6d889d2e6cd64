/// <summary>
/// Matches when the context's number exceeds the base ᜀ() value if that is zero, or equals it
/// otherwise; the two-argument constructor rejects a negative ᜀ() with a CssParseException.
/// </summary>
internal class ComparisonCondition : NumericCondition, sprỂ
{
    public ComparisonCondition(Argument left, Argument right)
        : base(left, right)
    {
        if (ᜀ() < 0)
        {
            throw new CssParseException(right);
        }
    }

    public ComparisonCondition(Argument left)
        : base(left, 0)
    {
    }

    public override bool Matches(sprώ context)
    {
        if (ᜀ() == 0)
        {
            return context.ᜄ().ᜀ() > ᜀ();
        }
        return context.ᜄ().ᜀ() == ᜀ();
    }
}

/// <summary>
/// Filter built from a feature token and an optional value token (default 0) that throws
/// CssParseException if ᜀ() is negative; Matches requires context.ᜄ().ᜀ() to exceed ᜀ() when ᜀ() is
/// 0, and to equal it otherwise.
/// </summary>
internal class ComparisonFilter : CountComparisonBase, sprỆ
{
    public ComparisonFilter(TokenReader feature, TokenReader value) : base(feature, value)
    {
        if (this.ᜀ() < 0)
        {
            throw new CssParseException(value);
        }
    }

    public ComparisonFilter(TokenReader feature) : base(feature, 0)
    {
    }

    public override bool Matches(sprᾁ context)
    {
        if (this.ᜀ() == 0)
        {
            return context.ᜄ().ᜀ() > this.ᜀ();
        }
        return context.ᜄ().ᜀ() == this.ᜀ();
    }
}

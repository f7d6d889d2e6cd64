internal class WidthRule : sprḙ, sprỀ
{
    public WidthRule(TokenReader first, TokenReader second) : base(first, second)
    {
    }

    /// <summary>
    /// Compares exactly, with no tolerance, against the Width of item.ᜁ().
    /// </summary>
    public override bool MatchesAltWidth(sprὺ item)
    {
        return ᜀ().ᜇ() == item.ᜁ().Width;
    }
}

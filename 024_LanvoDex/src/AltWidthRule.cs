/// <summary>
/// Matches an item when ᜀ().ᜇ() equals the Width of item.ᜆ().
/// </summary>
internal class AltWidthRule : sprḙ, sprỀ
{
    public AltWidthRule(TokenReader first, TokenReader second) : base(first, second)
    {
    }

    public override bool MatchesAltWidth(sprὺ item)
    {
        return ᜀ().ᜇ() == item.ᜆ().Width;
    }
}

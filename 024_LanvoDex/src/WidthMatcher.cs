/// <summary>
/// Matches only when the first reader's ᜇ() value exactly equals the metrics width.
/// </summary>
internal class WidthMatcher : sprᯧ, sprᴆ
{
    public WidthMatcher(CssTokenReader first, CssTokenReader second) : base(first, second) { }

    public override bool MatchesWidth(Metrics metrics)
    {
        return this.ᜀ().ᜇ() == metrics.ᜁ().Width;
    }
}

/// <summary>
/// Matches only when the operand, in pixels, exactly equals the viewport width.
/// </summary>
internal class SizeMatchRule : MediaFeatureRule, IMediaQueryRule
{
    public SizeMatchRule(TokenReader name, TokenReader value)
        : base(name, value)
    {
    }
    public override bool MatchesWidth(MediaDevice device)
    {
        return Operand().ToPixels() == device.ViewportSize().Width;
    }
}

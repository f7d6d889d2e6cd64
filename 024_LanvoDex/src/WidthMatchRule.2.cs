/// <summary>
/// Accepts a candidate only when the target's extent exactly equals the width of the candidate's
/// bounds.
/// </summary>
internal class WidthMatchRule : MatchRule, IMatchRule
{
    public WidthMatchRule(TokenStream rowSource, TokenStream columnSource)
        : base(rowSource, columnSource)
    {
    }

    public override bool Matches(MatchCandidate candidate)
    {
        return Target.Extent == candidate.Bounds.Width;
    }
}

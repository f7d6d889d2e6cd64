/// <summary>
/// Accepts a candidate only when the target's extent exactly equals the width of the candidate's
/// alternate bounds.
/// </summary>
internal class AlternateWidthMatchRule : MatchRule, IMatchRule
{
    public AlternateWidthMatchRule(TokenStream rowSource, TokenStream columnSource)
        : base(rowSource, columnSource)
    {
    }

    public override bool Matches(MatchCandidate candidate)
    {
        return Target.Extent == candidate.AlternateBounds.Width;
    }
}

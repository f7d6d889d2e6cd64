/// <summary>
/// Matches a candidate when the feature value's length equals the candidate's width.
/// </summary>
internal class WidthMediaFeature : LayoutElementBase2, IMediaFeature {
    public WidthMediaFeature(TokenReader name, TokenReader value) : base(name, value) {
    }
    /// <summary>
    /// Only exact equality matches; no range or tolerance applies.
    /// </summary>
    public override bool MatchesWidth(Candidate candidate) {
        return GetValue().GetLength() == candidate.GetSize().Width;
    }
}

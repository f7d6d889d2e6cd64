internal partial class TypeSelector : CssValueFactory, IMediaFeature
{
    /// <summary>
    /// The right token is parsed once by LengthParser and kept in expectedType; MatchesNodeType
    /// compares candidate nodes against its Kind.
    /// </summary>
    public TypeSelector(TokenReader left, TokenReader right)
        : base(left, right)
    {
        expectedType = new LengthParser().Parse(right);
    }

    public override bool MatchesNodeType(Candidate candidate)
    {
        return candidate.Node().Kind() == expectedType.Kind();
    }
}

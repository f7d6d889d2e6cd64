/// <summary>
/// Represents a pseudo-class that never matches.
/// </summary>
internal class NeverMatchCondition : PseudoClassSelector
{
    public NeverMatchCondition(Token token) : base(token)
    {
    }

    internal override bool Matches(MatchContext context)
    {
        return false;
    }
}

/// <summary>
/// Matches on child count: a count of zero matches any stream with at least one child, and any
/// other count needs an exact match; the two-term form rejects negative counts.
/// </summary>
internal class ChildCountCondition : CountConditionBase, ICondition
{
    public ChildCountCondition(CssTerm first, CssTerm second) : base(first, second)
    {
        if (GetExpectedCount() < 0)
        {
            throw new ParseException(second);
        }
    }

    public ChildCountCondition(CssTerm term) : base(term, 0)
    {
    }

    public override bool IsMatch(ComponentStream stream)
    {
        if (GetExpectedCount() == 0)
        {
            return stream.GetChildren().GetCount() > GetExpectedCount();
        }
        return stream.GetChildren().GetCount() == GetExpectedCount();
    }
}

/// <summary>
/// Page-number match that rejects negative numbers when parsed; a number of zero, which the
/// name-only constructor uses, matches any page numbered above zero, and any other number must
/// equal the page number exactly.
/// </summary>
internal class IndexMatchCondition : PositionConditionBase, IMatchCondition
{
    public IndexMatchCondition(CssTerm name, CssTerm value)
        : base(name, value)
    {
        if (GetNumber() < 0)
        {
            throw new CssParseException(value);
        }
    }

    public IndexMatchCondition(CssTerm name)
        : base(name, 0)
    {
    }

    public override bool Verify(IMatchContext context)
    {
        if (GetNumber() == 0)
        {
            return context.PageInfo().PageNumber() > GetNumber();
        }
        return context.PageInfo().PageNumber() == GetNumber();
    }
}

///<summary>
///a matcher that compares a count of the target with a bound.
///</summary>
internal class BoundedCountMatcher : BoundedCountBase, IMatcher
{
    public BoundedCountMatcher(CssTokenStream first, CssTokenStream second)
        : base(first, second)
    {
        if (GetLimit() < 0)
        {
            throw new ParseErrorException(second);
        }
    }

    public BoundedCountMatcher(CssTokenStream token)
        : base(token, 0)
    {
    }

    public override bool IsMatch(IMatchTarget target)
    {
        if (GetLimit() == 0)
        {
            return target.GetNode().GetCount() > GetLimit();
        }
        return target.GetNode().GetCount() == GetLimit();
    }
}

/// <summary>
/// Media condition that accepts only arguments for which upr() is 0 or 1, and otherwise throws
/// CssParseException; evaluation returns context.ype() for 1, its negation for 0, and false
/// otherwise.
/// </summary>
internal class ArgumentCountMatcher : ComponentMatcherBase, IMediaCondition
{
    public ArgumentCountMatcher(CssTerm name, CssTerm argument) : base(name, argument)
    {
        if (upr() != 0 && upr() != 1)
        {
            throw new CssParseException(argument);
        }
    }

    public ArgumentCountMatcher(CssTerm name) : base(name, 1)
    {
    }

    public override bool __n5feceb66ffc86f38d952786c(MediaContext context)
    {
        if (upr() == 1)
        {
            return context.ype();
        }
        if (upr() == 0)
        {
            return !context.ype();
        }
        return false;
    }
}

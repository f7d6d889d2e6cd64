/// <summary>
/// Match condition keyed on TermCount: a count of 1 matches when the context has a value, a count
/// of 0 matches when it has none, and any other count never matches. The two-term constructor
/// throws a CssParseException on any count other than 0 or 1, and the one-term constructor passes
/// 1.
/// </summary>
internal class OneOrTwoTermMatcher : PositionConditionBase, IMatchCondition
{
    public OneOrTwoTermMatcher(CssTerm term, CssTerm countTerm)
        : base(term, countTerm)
    {
        if (TermCount() != 0 && TermCount() != 1)
        {
            throw new CssParseException(countTerm);
        }
    }

    public OneOrTwoTermMatcher(CssTerm term)
        : base(term, 1)
    {
    }

    public override bool IsMatch(IMatchContext context)
    {
        if (TermCount() == 1)
        {
            return context.HasValue();
        }
        if (TermCount() == 0)
        {
            return !context.HasValue();
        }
        return false;
    }
}

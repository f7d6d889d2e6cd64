/// <summary>
/// Matches a node by node.wob().wok() against sxs(): a count of zero matches any value above zero,
/// and any other count needs an exact match. Negative counts read from a term throw at
/// construction.
/// </summary>
internal class ChildCountCondition : CountConditionBase, ISelectorCondition
{
    public ChildCountCondition(CssTerm term, CssTerm countTerm) : base(term, countTerm)
    {
        if (sxs() < 0)
        {
            throw new CssParseException(countTerm);
        }
    }

    public ChildCountCondition(CssTerm term) : base(term, 0)
    {
    }

    public override bool __n5feceb66ffc86f38d952786c(CssNode node)
    {
        if (sxs() == 0)
        {
            return node.wob().wok() > sxs();
        }
        return node.wob().wok() == sxs();
    }
}

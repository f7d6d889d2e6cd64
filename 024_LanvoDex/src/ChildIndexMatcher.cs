/// <summary>
/// Matches on the parent's child Count. Order 0, from the one-argument constructor, accepts any
/// parent with at least one child, a positive order needs exactly that count, and a negative order
/// throws.
/// </summary>
class ChildIndexMatcher : IndexedMatcherBase, IElementMatcher
{
    public ChildIndexMatcher(CssTerm c, CssTerm order)
        : base(c, order)
    {
        if (Order < 0)
        {
            throw new UnexpectedTokenException(order);
        }
    }

    public ChildIndexMatcher(CssTerm c)
        : base(c, 0)
    {
    }

    public override bool Test(LayoutBox element)
    {
        if (Order == 0)
        {
            return element.ParentBox.Count > Order;
        }
        else
        {
            return element.ParentBox.Count == Order;
        }
    }
}

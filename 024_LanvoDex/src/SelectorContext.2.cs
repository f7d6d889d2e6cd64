/// <summary>
/// ThresholdMatcher rejects a negative value when constructed, and its one-argument constructor
/// uses 0. With value 0 it matches items whose parent index is above zero; otherwise it matches
/// items whose parent index equals the value. CombinedMatcher matches only when first accepts the
/// item and then second does; second is never consulted when first refuses.
/// </summary>
internal class ThresholdMatcher : ComparisonBase, IAcceptor
{
    public ThresholdMatcher(CssTokenReader nameToken, CssTokenReader valueToken)
        : base(nameToken, valueToken)
    {
        if (GetValue() < 0)
        {
            throw new UrlParseException(valueToken);
        }
    }

    public ThresholdMatcher(CssTokenReader nameToken)
        : base(nameToken, 0)
    {

    }

    public override bool Matches(AcceptItem item)
    {
        if (GetValue() == 0)
        {
            return item.GetParent().GetIndex() > GetValue();
        }
        else
        {
            return item.GetParent().GetIndex() == GetValue();
        }
    }
}

internal class CombinedMatcher : MediaQuery2, IAcceptor
{
    public CombinedMatcher(IAcceptor first, IAcceptor second)
    {
        this.first = first;
        this.second = second;
    }

    public override bool Matches(AcceptItem item)
    {
        if (first.Accepts(item) == true)
        {
            return second.Accepts(item);
        }
        return false;
    }

    public override string ToString()
    {
        return first + " " + second;
    }
}

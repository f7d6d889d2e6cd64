internal partial class NegatedFilter : sprẔ, IFilter
{
    public NegatedFilter(IFilter A_0)
    {
        inner = A_0;
    }

    public override bool Excludes(Item A_0)
    {
        // Inverts the inner filter, so an item is excluded exactly when the inner check returns
        // false.
        return inner.__n01485efd6a05ab365aec7ee8(A_0) == false;
    }

    public override string ToString()
    {
        int a = 9;
        // Prefixes the inner filter's own text with a string from PdfNamedAction.b.
        return LanvoDex.Actions.PdfNamedAction.b("", a) + inner;
    }
}
